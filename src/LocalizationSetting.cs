/*
 * Holds per-language font settings in an asset that is loaded from Resources on first access and
 * indexed once by Init. SetFont picks the language's font, falling back to default_setting, and
 * swaps it in as the source file of the shared slicker_sdf font asset. It then clears that asset's
 * glyph data and re-adds the characters of every loaded TMP_Text, so existing text redraws with
 * the new font.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

[System.Serializable]
public class LocalizationSetting_Item
{
    public LocalizedLanguage language;
    public Font custom_font_asset;
    public List<Material> materials;
}

[CreateAssetMenu]
public class LocalizationSetting : ScriptableObject
{
    static LocalizationSetting _instance;
    public static LocalizationSetting instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Resources.Load<LocalizationSetting>("LocalizationSetting");
                _instance.Init();
            }
            return _instance;
        }
    }
    public TMP_FontAsset slicker_sdf;
    public LocalizationSetting_Item default_setting;
    public List<LocalizationSetting_Item> language_settings;

    public Dictionary<LocalizedLanguage, LocalizationSetting_Item> dic_setting;

    void Init()
    {
        dic_setting = new Dictionary<LocalizedLanguage, LocalizationSetting_Item>();
        foreach (var item in language_settings)
        {
            // Dictionary.Add throws on a repeated language, so each language may appear only once
            // in language_settings.
            dic_setting.Add(item.language, item);
        }
    }

    public void SetFont(LocalizedLanguage target_language)
    {
        var custom_font = default_setting.custom_font_asset;
        if (dic_setting.ContainsKey(target_language))
        {
            custom_font = dic_setting[target_language].custom_font_asset;
        }

        try
        {
            // sourceFontFile is set through reflection; if that fails, only a warning is logged
            // and the glyphs are still rebuilt below.
            typeof(TMP_FontAsset).GetProperty("sourceFontFile").SetValue(slicker_sdf, custom_font);
        }
        catch
        {
            Debug.LogWarning("Can not change font file of slicker_sdf");
        }
        slicker_sdf.ClearFontAssetData(false);
        var list = Resources.FindObjectsOfTypeAll<TMP_Text>();
        foreach (var item in list)
        {
            var content = item.text;
            if (!string.IsNullOrEmpty(content)) {
                slicker_sdf.TryAddCharacters(content, true);
                item.ForceMeshUpdate();
            }
        }
    }
}
