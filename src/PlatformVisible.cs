/*
 * Hides this object at Awake unless the running platform is in visible_platform. An empty list
 * hides it on every platform.
 */
using System.Collections.Generic;
using UnityEngine;
using static ConstData;
using static CLEF;

public class PlatformVisible : MonoBehaviour
{
    public List<RuntimePlatform> visible_platform = new List<RuntimePlatform>();
    void Awake()
    {
        gameObject.SetActive(visible_platform.Contains(Application.platform));
    }
    
}
