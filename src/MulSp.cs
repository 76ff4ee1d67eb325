/*
 * Swaps the sprite shown by a SpriteRenderer and/or a UI Image on the same object, either by index
 * into the sprites list or by a sprite passed in directly. Both components are looked up lazily on
 * the first setSprite call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MulSp : MonoBehaviour
{
    public List<Sprite> sprites;
    [HideInInspector]
    public SpriteRenderer sr;
    [HideInInspector]
    public Image img;

    private bool inited = false;

    /// <summary>
    /// Editor context-menu hook that reapplies the sprite at the index currently set in the
    /// inspector.
    /// </summary>
    [ContextMenu("Set with ind")]
    private void SetWithInd()
    {
        this.setSprite(ind);
    }

    private void Init()
    {
        inited = true;
        sr = GetComponent<SpriteRenderer>();
        img = GetComponent<Image>();
    }

    public int ind;

    public void setSprite(int _ind, bool auto_adjust=true)
    {
        if(!inited)
        {
            Init();
        }
        this.ind = _ind;

        // An index past the end leaves the shown sprite unchanged, but ind still records the
        // requested value.
        if (ind > sprites.Count - 1)
            return;

        if(sr)
            sr.sprite = sprites[ind];
        if (img)
        {
            img.sprite = sprites[ind];
            // SetNativeSize resizes the Image to the sprite's pixel dimensions.
            if(auto_adjust)
                img.SetNativeSize();
        }
    }


    public void setSprite(Sprite sp, bool auto_adjust=true)
    {
        if(!inited)
        {
            Init();
        }

        if(sr)
            sr.sprite = sp;
        if (img)
        {
            img.sprite = sp;
            if(auto_adjust)
                img.SetNativeSize();
        }
    }
}
