/*
 * Spawns the IconFloater effect at a world position and gives it a sprite.
 */
using UnityEngine;

public class VEffect_IconFloater : VEffect
{
    public SpriteRenderer sr;

    public void SetIcon(Sprite sp)
    {
        sr.sprite = sp;
    }

    public static void CreateVEffect_IconFloater(Vector3 wpos, Sprite sp)
    {
        var effect = CreateAtPos("IconFloater", wpos) as  VEffect_IconFloater;
        effect.SetIcon(sp);
    }
}
