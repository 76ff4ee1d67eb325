/*
 * Orders the target to move to tar_pos and attaches a TRIGGER_WHEN_NEAR effect that watches for
 * the target coming within 1.5 units of that point.
 */
using UnityEngine;

public class WeaponActionFORCE_MOVE_ATK : WeaponAction
{
    public override void Call()
    {
        base.Call();
        Debug.Log("FORCE_MOVE_ATK: " + tar_pos);
        this.target.move.MoveTo(tar_pos);
        Effect_UNIT_TriggerWPWhenNear addeExReachTarget
            = (Effect_UNIT_TriggerWPWhenNear)target.effect_host.AddUnitEffect(SDBase<SD_Effect>.dic["TRIGGER_WHEN_NEAR"]);
        addeExReachTarget.tar_pos = tar_pos;
        addeExReachTarget.dis = 1.5f;
    }
}
