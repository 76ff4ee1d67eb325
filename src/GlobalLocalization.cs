/*
 * Holds the current game language as a singleton and resolves localized strings from
 * SD_Localization entries keyed "category/key". Init picks a starting language from the device's
 * system language. ChangeLanguage later switches the language, swaps the font through
 * LocalizationSetting and fires EVENT_LANGUAGE_CHANGE so subscribed renderers redraw their
 * content. IOSUtil returns empty strings for the country code and locale identifier.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public static class IOSUtil
{
    public static string GetCountryCode()
    {
        return "";
    }
    
    public static string GetLocaleIdentifier()
    {
        return "";
    }
}

/// <summary>
/// Reached through SingletonCMN&lt;GlobalLocalization&gt;.self; cur_language is public, so a direct
/// write skips the font swap and the change event.
/// </summary>
public class GlobalLocalization : SingletonCMN<GlobalLocalization>
{
    /// <summary>
    /// Active language, read by ChangeLanguage to detect a no-op switch.
    /// </summary>
    public LocalizedLanguage cur_language;
    public Action EVENT_LANGUAGE_CHANGE;

    /// <summary>
    /// Maps Unity's system language to a supported language; both Chinese and ChineseSimplified
    /// give zh_CN, and any language not listed, such as Italian, falls back to en.
    /// </summary>
    public LocalizedLanguage default_language
    {
        get
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                    return LocalizedLanguage.zh_CN;
                case SystemLanguage.English:
                    return LocalizedLanguage.en;
                case SystemLanguage.ChineseTraditional:
                    return LocalizedLanguage.zh_TW;
                case SystemLanguage.French:
                    return LocalizedLanguage.fr;
                case SystemLanguage.German:
                    return LocalizedLanguage.de;
                case SystemLanguage.Japanese:
                    return LocalizedLanguage.ja;
                case SystemLanguage.Korean:
                    return LocalizedLanguage.ko;
                case SystemLanguage.Russian:
                    return LocalizedLanguage.ru;
                case SystemLanguage.Spanish:
                    return LocalizedLanguage.es;
                case SystemLanguage.Portuguese:
                    return LocalizedLanguage.pt;
                case SystemLanguage.Vietnamese:
                    return LocalizedLanguage.vi;
                
                default:
                    return LocalizedLanguage.en;
            }
        }
    }
    
    protected override void Init()
    {
        base.Init();
        
        // GlobalSD is touched before the starting language is assigned.
        SingletonCMN<GlobalSD>.self.Touch();
        
        this.cur_language = default_language;
    }

    /// <summary>
    /// Builds a new list on each call, and it currently offers only en.
    /// </summary>
    public List<LocalizedLanguage> GetAllLanguages()
    {
        return new List<LocalizedLanguage>
        {
            LocalizedLanguage.en,
        };
    }

    public void ChangeLanguage(LocalizedLanguage target_language)
    {
        // Re-selecting the current language returns before the font swap and the event, so
        // listeners are not redrawn needlessly.
        if (cur_language == target_language)
        {
            return;
        }
        
        cur_language = target_language;
        // The font is set before the event fires, so handlers redraw with the new font already in
        // place.
        LocalizationSetting.instance.SetFont(cur_language);
        EVENT_LANGUAGE_CHANGE?.Invoke();
    }
    
    /// <summary>
    /// Joins category and key with a slash; for a missing entry, cate "UI" and key "ok" return the
    /// visible marker "miss_UI/ok" instead of throwing.
    /// </summary>
    public string GetLocalizedString(string cate, string key, bool allow_empty = true)
    {
        var sd_key = cate + "/" + key;
        if (!SD_Localization.Has(sd_key))
        {
            return "miss_" + cate + "/" + key;
        }

        return SD_Localization.dic[sd_key].GetLocalizedString(allow_empty);
    }
}
