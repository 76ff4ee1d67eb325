/*
 * Keeps a component subscribed to language changes only while it is enabled; subclasses override
 * RenderLocalizedContent to redraw.
 */
using UnityEngine;

public class LocalizedRendererBase : MonoBehaviour
{
    public virtual void OnEnable()
    {
        SingletonCMN<GlobalLocalization>.self.EVENT_LANGUAGE_CHANGE += RenderLocalizedContent;
    }
    
    public virtual void OnDisable()
    {
        SingletonCMN<GlobalLocalization>.self.EVENT_LANGUAGE_CHANGE -= RenderLocalizedContent;
    }

    public virtual void RenderLocalizedContent()
    {
        
    }
}
