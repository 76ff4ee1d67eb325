/*
 * When the effect ends, fires a weapon at the target's body center: the named weapon if one is
 * set, otherwise the target's own.
 */
using UnityEngine;

public class Effect_UNIT_Die_With_Weapon : UnitEffect
{
    public override void OnEnd()
    {
        base.OnEnd();
        WeaponData wp_data = target.wp_data;
        // With rd set to 0.3, the weapon fires only when Random.value is at most 0.3.
        if (sd.main.Has("rd") && Random.value > sd.main.GetAsFloat("rd"))
            return;
        if (sd.main.Has("weapon"))
        {
            var wp_bullet = SDBase<SD_Weapon>.dic[sd.main.GetAsString("weapon")];
            wp_bullet.TriggerAt((WeaponData)null, target.GetBodyCenter());
        }
        else
        {
            wp_data.sd.TriggerAt(wp_data, target.GetBodyCenter());
        }
    }
}
