/*
 * Continues the chain once per selected friendly unit, each acting as attacker and, with
 * pass_target, as target. Selection is either every unit registered to a named command or the
 * player's command units that pass FilterSelect. It can be sorted by HP and capped at num. With
 * no_stop and nothing selected, one call runs with no units.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Video;

public class WeaponActionSEL_ARMY : WeaponAction
{
	bool sort = false;
	bool no_hero = false;
	bool no_stop = false;
	bool pass_target = false;
	bool no_core_unit = false;
    float hp_under = 0;
	float range = 0;
	string effect;
    string cmd;

	int num = 0;

    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
		no_hero = parseObj.GetAsBool("no_hero");
		no_stop = parseObj.GetAsBool("no_stop");
		// pass_target defaults to true.
		pass_target =parseObj.GetAsBool("pass_target",true);
        // The default of 1 disables the HP filter.
        hp_under = parseObj.GetAsFloat("hp_under", 1);
        no_core_unit = parseObj.GetAsBool("no_core_unit");
		// -1 disables the range filter.
		range = parseObj.GetAsFloat("range", -1);
		effect = parseObj.GetAsString("effect");
		// -1 means no cap.
		num = parseObj.GetAsInt("num",-1);
		sort = parseObj.GetAsBool("sort");
		cmd = parseObj.GetAsString("cmd");
    }

    public override void Call()
    {
        base.Call();
		bool stop = false;
		List<STG_Unit> u_selected = new List<STG_Unit>();
        if (!string.IsNullOrEmpty(cmd))
        {
            // The dictionary indexer throws KeyNotFoundException for an unknown command name.
            var cmmmd = STG.self.dic_cmd[cmd];
            // FilterSelect is not applied to these units.
            u_selected.AddRange(cmmmd.reg_units);
        }
		else
        {
            foreach (var u in STG.self.command.units)
            {
                if (FilterSelect(u))
                {
                    u_selected.Add(u);
                    stop = true;
                }
            }
        }
        if (sort)
            u_selected.Sort((STG_Unit lhs, STG_Unit rhs) => { return (int)(lhs.cur_hp - rhs.cur_hp); });
        // For example, num 3 with 5 selected units takes the first 3, which are the lowest-HP
        // units when sorted.
        int num_temp = num == -1 ? u_selected.Count : Mathf.Min(num, u_selected.Count);
        for (int i=0;i< num_temp; ++i)
        {
            if (u_selected[i] != null && !u_selected[i].dead)
            {
                // Each unit starts from its own body centre toward the shared tar_pos.
                sd.Next(this, u_selected[i], pass_target ? u_selected[i] : null,
                    u_selected[i].GetBodyCenter(), tar_pos, base_damage);
            }
        }

        if (no_stop && !stop)
        {
            sd.Next(this, null,
                null, tar_pos, tar_pos, base_damage);
        }
    }
	/// <summary>
	/// Virtual, so subclasses can change selection; any failed rule rejects the unit.
	/// </summary>
	public virtual bool FilterSelect(STG_Unit u)
	{
        if (no_hero && u == STG.self.hero_unit)
            return false;
        // For example, hp_under 0.3 rejects units above 30% HP.
        if (hp_under < 1 && u.cur_hp_percent > hp_under)
            return false;
        if (no_core_unit && u.is_core_unit)
            return false;
        if (range > 0 && Vector2.Distance(u.GetBodyCenter(), tar_pos) > range)
            return false;
		// When effect is set, the unit must currently carry that effect.
		if(!string.IsNullOrEmpty(effect) && u.effect_host.GetEffect(effect) == null)
			return false;
		return true;
	}
}
