/*
 * Adds one charge to the owning command whenever any command formally casts a skill, unless the
 * player's troop count is already full. It subscribes in OnStart and unsubscribes in OnEnd.
 */
using UnityEngine;

public class Effect_CMD_ChargeWithSkillCast : CmdEffect
{
    public string unit_eff_name;
    public float unit_eff_time = -1;

    public override void OnStart()
    {
        base.OnStart();
        SingletonCMN<GlobalEvent>.self.EVENT_CMD_FORMAL_CAST += OnSkillCast;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        SingletonCMN<GlobalEvent>.self.EVENT_CMD_FORMAL_CAST -= OnSkillCast;
    }

    public void OnSkillCast(EqCmd casting_cmd, Vector3 target)
    {
        if ( STG.self.unit_manager.IsPlayerTroopsFull()) return;
        cmd.charger.AddCharge(false);
    }

}
