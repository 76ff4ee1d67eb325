/*
 * Whenever the owning command creates a unit, applies the effect named in unit_eff_name to that
 * unit through the stage, using unit_eff_time, if the name exists in the effect table.
 */
using UnityEngine;

public class Effect_CMD_UNIT_EFFECT_CASTER : CmdEffect
{
    public string unit_eff_name;
    public float unit_eff_time = -1;

    public override void OnStart()
    {
        base.OnStart();
        cmd.EVENT_UNIT_CREATE += OnUnitCreate;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        cmd.EVENT_UNIT_CREATE -= OnUnitCreate;
    }

    public void OnUnitCreate(STG_Unit target)
    {
        if (SD_Effect.Has(unit_eff_name, true))
        {
            var eff = SD_Effect.dic[unit_eff_name];
            STG.self.AddUnitEffect(eff, target, null, unit_eff_time);
        }
    }

}
