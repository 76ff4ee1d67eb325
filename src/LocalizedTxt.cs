/*
 * Shows the localized string for cate/key on a TextMeshPro text or a TextMeshProUGUI text on the
 * same GameObject, and redraws it on enable and on each language change.
 */
using UnityEngine;

public class LocalizedTxt : LocalizedRendererBase
{
    TMPro.TextMeshProUGUI txt_ugui;
    TMPro.TextMeshPro txt;
    public string cate = "UI";
    public string key;
    
    public override void OnEnable()
    {
        base.OnEnable();
        txt_ugui = GetComponent<TMPro.TextMeshProUGUI>();
        txt = GetComponent<TMPro.TextMeshPro>();
        // The components are fetched before this first render, so a later language event always
        // finds them.
        RenderLocalizedContent();
    }
    
    /// <summary>
    /// -1 means not yet computed; IndexOf also returns -1 when the material is not listed, so the
    /// lookup then repeats on every call.
    /// </summary>
    int cached_material_index = -1;
    private int GetMatIndex()
    {
        if (cached_material_index == -1)
        {
            if (txt_ugui)
            {
                cached_material_index = LocalizationSetting.instance.default_setting.materials.IndexOf(txt_ugui.fontSharedMaterial);
            }
            // If both text components exist, the TextMeshPro material index overwrites the UGUI
            // one.
            if (txt)
            {
                cached_material_index = LocalizationSetting.instance.default_setting.materials.IndexOf(txt.fontSharedMaterial);
            }
        }
        
        return cached_material_index;
    }
    
    public override void RenderLocalizedContent()
    {
        // A missing key renders as "miss_" + cate + "/" + key instead of empty text.
        var str = SingletonCMN<GlobalLocalization>.self.GetLocalizedString(cate, key, true);

        if (txt_ugui)
        {
            txt_ugui.text = str;
        }
        if (txt)
        {
            txt.text = str;
        }
    }
}
