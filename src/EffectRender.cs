/*
 * Base for an effect's visual part: Init, End and UpdateInShadow are empty hooks that subclasses
 * override using the effect field.
 */
using UnityEngine;
using DG.Tweening;

public class EffectRender : MonoBehaviour
{
    public Effect effect;

    public virtual void Init()
    {

    }

    public virtual void End()
    {

    }

    public virtual void UpdateInShadow(bool in_shadow)
    {
        
    }
}
