/*
 * Rescales its object each frame to its starting scale times 1 + |ui_scale - 1|, so ui_scale 0.8
 * and 1.2 both give 1.2.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Unscaleable:MonoBehaviour
{
    Vector3 original_size;
    void Start()
    {
        original_size = transform.localScale;
    }
    void Update()
    {
        transform.localScale=original_size*(1+Mathf.Abs(SingletonCMN<GlobalObject>.self.settings.ui_scale-1));
    }
}
