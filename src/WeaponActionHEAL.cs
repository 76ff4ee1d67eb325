/*
 * Heals a living target by a flat amount plus a percentage of its max HP, with the percentage
 * raised by the command's skill level.
 */
using UnityEngine;
using UnityEngine.Video;

public class WeaponActionHEAL : WeaponAction
{
	float heal_percent = 0;
    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
		heal_percent = parseObj.GetAsFloat("heal_percent",0);
    }
    public override void Call()
    {
        if(target == null || target.dead)
        {
            return;
        }
        var rate = heal_percent;
        float heal = 0;
        if(wp_data != null)
        {
            heal += wp_data.damage.value;
			if (wp_data.cmd != null) {
				// The skill level is added in percentage points.
				rate += wp_data.cmd.skill_level.value;
			}
        }
        else
        {
            heal += sd.dam;
        }
        // For example, damage 50, rate 10 and max_hp 400 give 50 + 40 = 90.
        heal += target.unit_data.max_hp.value*rate*0.01f;

		STG.self.Heal (attacker, target, heal, sd);
    }

}
