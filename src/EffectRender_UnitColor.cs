/*
 * Tints every SpriteRenderer under the target unit's animation object and restores the original
 * colors on End. Init parses object_value as a color, falling back to red. Each sprite is then
 * wrapped in an SP_ColorChanger that remembers its material color before applying the tint.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class EffectRender_UnitColor : EffectRender
{
    public STG_Unit target;

    Color target_color;

    /// <summary>
    /// Holds one sprite together with its color from before the tint, so Reset can put that color
    /// back.
    /// </summary>
    protected class SP_ColorChanger
    {
        public Color default_color;
        public SpriteRenderer sp;

        public SP_ColorChanger(SpriteRenderer sprite_render, Color tar_col)
        {
            this.sp = sprite_render;
            // The color is read before it is overwritten; swapping these steps would make Reset
            // restore the tint.
            this.default_color = sprite_render.material.color;
            this.sp.material.color = tar_col;
        }

        public void SetColor(Color col)
        {
            sp.material.color = col;
        }

        public void Reset()
        {
            sp.material.color = this.default_color;
        }
    }

    List<SP_ColorChanger> sp_cols=new List<SP_ColorChanger>();

    public override void Init()
    {
        target = (effect as UnitEffect).target;

        // Replacing 0x with # lets a value like 0x00FF00 parse as #00FF00.
        if (!ColorUtility.TryParseHtmlString(this.effect.sd.unit_vfx.object_value.Replace("0x", "#"),
            out target_color))
        {
            target_color = Color.red;
        }
        
        if (target)
        {
            SpriteRenderer[] sps= target.ani.GetComponentsInChildren<SpriteRenderer>(true);
            foreach (var sp in sps)
            {
                sp_cols.Add(new SP_ColorChanger(sp,target_color));
            }
        }
    }

    public override void End()
    {
        foreach (var sp_col in sp_cols)
        {
            sp_col.Reset();
        }

        Destroy(this.gameObject);
    }
}
