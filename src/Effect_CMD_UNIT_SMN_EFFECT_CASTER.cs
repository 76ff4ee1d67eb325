/*
 * Whenever the owning command raises its summon event, attaches the effect named in unit_eff_name
 * directly to the summoned unit's effect host, passing unit_eff_time and the command along, if the
 * name exists.
 */
using UnityEngine;

public class Effect_CMD_UNIT_SMN_EFFECT_CASTER : CmdEffect
{
    public string unit_eff_name;
    public float unit_eff_time = -1;

    public override void OnStart()
    {
        base.OnStart();
        cmd.EVENT_UNIT_SMN += OnUnitSMNed;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        cmd.EVENT_UNIT_SMN -= OnUnitSMNed;
    }

    public void OnUnitSMNed(STG_Unit target)
    {
        if (SD_Effect.Has(unit_eff_name, true))
        {
            var eff = SD_Effect.dic[unit_eff_name];
            target.effect_host.AddUnitEffect_NEW(eff, null,1, unit_eff_time, false, this.cmd);
        }
    }
}
