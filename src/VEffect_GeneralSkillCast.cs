/*
 * Spawns the named cast effect at a world position and sets its icon; the spawned effect must be
 * this type, or the cast gives null.
 */
using UnityEngine;

public class VEffect_GeneralSkillCast : VEffect
{
    public SpriteRenderer sr;
    public void SetIcon (Sprite sp) {
        sr.sprite = sp;
    }

    public static void CreateVEffect_GeneralSkillCast (Vector3 wpos, Sprite sp) {
        var vef = CreateAtPos("GeneralSkillCastIcon", wpos) as VEffect_GeneralSkillCast;
        vef.SetIcon(sp);
    }
}
