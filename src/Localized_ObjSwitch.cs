/*
 * Activates the object whose list index equals the current language's enum value and hides all the
 * others. It does this on enable and on each localization refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using static CLEF;
using static ConstData;
using System.Collections.Generic;

public class Localized_ObjSwitch : LocalizedRendererBase
{
    public List<GameObject> objs = new List<GameObject>();

    public override void OnEnable()
    {
        base.OnEnable();
        RenderLocalizedContent();
    }
    public override void RenderLocalizedContent()
    {
        base.RenderLocalizedContent();
        for (int i = 0; i < objs.Count; i++)
        {
            if (objs[i] != null) objs[i].SetActive(false);
        }
        int ind = (int)GlobalLocalization.self.cur_language;
        // Languages past the end of the list fall back to index 1.
        if (ind >= objs.Count) ind = 1;
        if (objs[ind] != null) objs[ind].SetActive(true);
    }
}
