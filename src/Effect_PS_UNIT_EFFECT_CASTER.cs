/*
 * Gives a named unit effect to each newly created unit that passes the filters read in OnStart. A
 * unit passes if it is not a boss and its fraction matches (unless BOTH). Its unit type must match
 * (unless ALL), its sd name must match when unit_sd is set, and its sd must be cmd's main unit sd
 * when reg_unit is on. The effect lasts unit_eff_time, which is -1 unless set.
 */
using UnityEngine;

//布置某个单位效果给所有能受影响的单位
public class Effect_PS_UNIT_EFFECT_CASTER : CmdEffect
{
    public string unit_eff_name;
    public Fraction fraction;
    public UNIT_TYPE unit_type;
    public string unit_sd;
    public float unit_eff_time=-1;
    public bool reg_unit;

    public override void OnStart()
    {
        base.OnStart();
        unit_eff_name = sd.main.GetAsString("effect");
        unit_eff_time = sd.main.GetAsFloat("effect_time",-1);
        fraction = sd.main.GetAsFraction("fraction");
        unit_type = sd.main.GetAsUnitType("unit_type");
        // A null default means the name filter below is skipped.
        unit_sd = sd.main.GetAsString("unit_sd", null);
        reg_unit = sd.main.GetAsBool("reg_unit",false);

		SingletonCMN<GlobalEvent>.self.EVENT_UNIT_CREATE += OnUnitCreate;
    }

    public override void OnEnd()
    {
        base.OnEnd();
		SingletonCMN<GlobalEvent>.self.EVENT_UNIT_CREATE -= OnUnitCreate;
    }

    public void OnUnitCreate(STG_Unit target) {
        if (target is BOSS_UNIT)
            return;
        if(fraction != Fraction.BOTH && fraction != target.fraction) 
            return;
        if (unit_type != UNIT_TYPE.ALL && target.sd.unit_type != unit_type)
            return;
        if (unit_sd!=null && target.sd.name != unit_sd)
            return;
        if (reg_unit && target.sd != cmd.unit_main.sd)
            return;

        // An effect name missing from the table is skipped rather than looked up.
        if (SDBase<SD_Effect>.Has(unit_eff_name))
        {
            var eff_sd = SDBase<SD_Effect>.dic[unit_eff_name];
            target.effect_host.AddUnitEffect_NEW(eff_sd, null, 1, unit_eff_time, false, cmd);
        }
    }
}
