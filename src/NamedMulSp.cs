/*
 * Shows a sprite chosen by string key on the object's SpriteRenderer and/or UI Image, and
 * remembers the last sprite applied. The inspector list is copied into a dictionary on first use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NamedMulSp : MonoBehaviour
{
    [System.Serializable]
    public class SpPair
    {
        public string key;
        public Sprite sp;
    }

    public List<SpPair> sprite_data;

    [HideInInspector]
    public SpriteRenderer sr;
    [HideInInspector]
    public Image img;

    private Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    private bool inited = false;
    private void Init()
    {
        inited = true;
        sprites.Clear();
        foreach(var d in this.sprite_data)
        {
            // Dictionary.Add throws on a repeated key, so the keys in sprite_data must be unique.
            this.sprites.Add(d.key, d.sp);
        }

        sr = GetComponent<SpriteRenderer>();
        img = GetComponent<Image>();
    }

    Sprite cur_sp;

    public void setSprite(string key, bool auto_adjust=true)
    {
        if(!inited)
        {
            Init();
        }
        // An unknown key is ignored, and cur_sp keeps its previous value.
        if (!sprites.ContainsKey(key)) 
            return;

        cur_sp = this.sprites[key];
        if(sr)
            sr.sprite = cur_sp;
        if (img)
        {
            img.sprite = cur_sp;
            if(auto_adjust)
                img.SetNativeSize();
        }
    }

    /// <summary>
    /// Returns null until a known key has been set.
    /// </summary>
    public Sprite GetCurSprite()
    {
        return this.cur_sp;
    }
}
