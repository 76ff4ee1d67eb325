/*
 * Shows one of several localized sprite sets on an Image or a SpriteRenderer and redraws it when
 * the language changes. Awake prepares every set and shows default_ind; RenderLocalizedContent
 * reapplies the last index, cur_ind, in the current language.
 */
using UnityEngine;
using UnityEngine.UI;
using static CLEF;
using static ConstData;
using System.Collections.Generic;

public class Localized_MulSp : LocalizedRendererBase
{
    public List<LocalizedSpriteSet> sps = new List<LocalizedSpriteSet>();
    public int default_ind;
    int cur_ind;
    public Image img;
    public SpriteRenderer sr;

    void Awake()
    {
        // The Image and the SpriteRenderer are taken from this object only when not assigned.
        // Either may stay null, and SetSprite then skips it.
        if (!img)
        {
            img = GetComponent<Image>();
        }
        if (!sr)
        {
            sr = GetComponent<SpriteRenderer>();
        }
        foreach (LocalizedSpriteSet sps in sps)
        {
            sps.UpdateDic();
        }
        SetSprite(default_ind);
    }
    public override void RenderLocalizedContent()
    {
        base.RenderLocalizedContent();
        SetSprite(cur_ind);
    }
    public void SetSprite(int ind, bool auto_adjust = true)
    {
        if (img)
        {
            img.sprite = sps[ind].GetSprite(GlobalLocalization.self.cur_language);
            img.SetNativeSize();
        }

        if (sr)
        {
            sr.sprite = sps[ind].GetSprite(GlobalLocalization.self.cur_language);
        }
        cur_ind = ind;
    }
}
