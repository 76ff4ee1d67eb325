/*
 * Raises the metal price of every troop command as this command's unit count grows. Unit create
 * and die events find troop commands that have a main unit, and each gets one MUL price mod.
 * OnUpdate then sets every mod to (1 + rate)^count - 1, where count is this command's registered
 * units.
 */
using UnityEngine;
using System.Collections.Generic;

/*
    effect "CMD_Race_Price_Change_With_Unit"
        rate 0.1
    end
    
 */
public class Effect_CMD_Race_Price_Change_With_Unit : CmdEffect {

    private Dictionary<EqCmd, SuperMod<float>> dic_mod = new Dictionary<EqCmd, SuperMod<float>>();

    private float rate;

    public override void OnStart()
    {
        base.OnStart();

        rate = sd.main.GetAsFloat("rate");
        // Creation and death share one handler because either event may reveal commands that lack
        // a mod.
        cmd.EVENT_UNIT_CREATE += OnUnitChange;
        cmd.EVENT_UNIT_DIE += OnUnitChange;
    }

    public override void OnEnd()
    {
        base.OnEnd();

        cmd.EVENT_UNIT_CREATE -= OnUnitChange;
        cmd.EVENT_UNIT_DIE -= OnUnitChange;
    }

    private void OnUnitChange(STG_Unit u)
    {
        foreach( EqCmd c in STG.self.dic_cmd.Values)
        {
            // A command that already has a mod is skipped, so each command gets exactly one mod,
            // and entries are never removed.
            if(!dic_mod.ContainsKey(c))
            {
                if(c is EqCmd_TROOP && c.unit_main != null)
                {
                    SuperMod<float> mod = c.cost_metal.CreateMod(ModAction.MUL, 0, mods);
                    dic_mod.Add(c, mod);
                }
            }
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        int count = cmd.reg_units.Count;
        // rate 0.1 with 3 units gives 1.1^3 - 1 = 0.331, and zero units give 0.
        float new_perc = Mathf.Pow(1 + rate, count) - 1;
        foreach(SuperMod<float> mod in dic_mod.Values)
        {
            mod.SetValue(new_perc);
        }
    }
}
