/*
 * Transforms the target into the command's summon unit, then continues from the target's position
 * once the change finishes.
 */
using UnityEngine;

public class WeaponActionTRANSFORM : WeaponAction
{
    public override void Call()
    {
        base.Call();
        target.TransformAsCMD_SMN_Unit(wp_data.cmd, OnTransformationEnd);
    }
    void OnTransformationEnd()
    {
        sd.Next(this, attacker, target, target.transform.position, tar_pos, base_damage);
    }
}
