/*
 * Sets this object's Image to the sprite whose index matches the current language's enum value, on
 * enable and on each localization refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using static CLEF;
using static ConstData;
using System.Collections.Generic;

public class Localized_SpSwitch : LocalizedRendererBase
{
    public List<Sprite> sps;
    public Image img;
    public override void OnEnable()
    {
        // The Image is read from this object again on every enable, replacing any assigned one.
        img = GetComponent<Image>();
        base.OnEnable();
        RenderLocalizedContent();
    }
    public override void RenderLocalizedContent()
    {
        base.RenderLocalizedContent();
        int ind = (int)GlobalLocalization.self.cur_language;
        // Indices past the end of the list use sprite 1.
        if (ind >= sps.Count) ind = 1;

        if (img)
        {
            img.sprite = sps[ind];
            img.SetNativeSize();
        }
    }
}
