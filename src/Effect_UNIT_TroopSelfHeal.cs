/*
 * Heals the target heal_per_s HP once per second of game time. When req_unit names an existing
 * command, healing and its timer pause while that command has no registered units.
 */
using UnityEngine;

/*
	effect "UNIT_TroopSelfHeal"
		heal_per_s 5
	end
 */
public class Effect_UNIT_TroopSelfHeal : UnitEffect {
    float heal_per_s;
    string req_unit;

    public override void OnStart()
    {
        base.OnStart();
        heal_per_s = sd.main.GetAsFloat("heal_per_s", 5);
        req_unit = sd.main.GetAsString("req_unit", "");
    }

    float second_timer;

    public override void OnUpdate()
    {
        base.OnUpdate();

        if(!string.IsNullOrEmpty(req_unit))
        {
            // A req_unit that names no command does not block healing.
            if(STG.self.dic_cmd.ContainsKey(req_unit))
            {
                if (STG.self.dic_cmd[req_unit].reg_units.Count <= 0)
                    return;
            }
        }

        second_timer += STG.game_delta_time;
        if (second_timer >= 1)
        {
            target.Heal(heal_per_s);
            // Keeping the remainder preserves leftover time, but at most one heal happens per
            // frame.
            second_timer -= 1;
        }
    }
}
