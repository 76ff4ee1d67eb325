/*
 * Stores one sprite per language as a serializable list, with a lookup dictionary built from it by
 * UpdateDic. GetSprite falls back to list entries when a language has no sprite.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

[System.Serializable]
public class LocalizedSpriteSet
{
    public List<LocalizedSprite> setting = new List<LocalizedSprite>();
    /// <summary>
    /// Empty until UpdateDic runs, and it is not rebuilt when setting changes.
    /// </summary>
    public Dictionary<LocalizedLanguage, Sprite> dic_sprite = new Dictionary<LocalizedLanguage, Sprite>();
    
    public void UpdateDic()
    {
        dic_sprite.Clear();
        foreach (var s in setting)
        {
            // Dictionary.Add throws if the list has the same language twice.
            dic_sprite.Add(s.language, s.sprite);
        }
    }
    
    public Sprite GetSprite(LocalizedLanguage language)
    {
        if (dic_sprite.ContainsKey(language))
        {
            return dic_sprite[language];
        }
        else
        {
            // For a language with no entry, setting [en, zh_CN] returns the zh_CN sprite, the
            // second entry; a single-entry list returns its only sprite, and an empty list returns
            // null.
            if (setting.Count > 1)
            {
                return setting[1].sprite;
            }
            else if (setting.Count > 0)
            {
                return setting[0].sprite;
            }
            else
            {
                return null;
            }
        }
    }
}
