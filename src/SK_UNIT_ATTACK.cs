/*
 * Orders the units registered to the named command to special-attack the target; with single set,
 * only the first one attacks.
 */
using UnityEngine;

public class SK_UNIT_ATTACK : Skill
{
    bool single;

    public override void Trigger(Vector3 wpos)
    {
        base.Trigger(wpos);

        single = sd_skill.main.GetAsBool("single");

        EqCmd unit_cmd;

        // Unknown command names do nothing.
        if (!STG.self.dic_cmd.TryGetValue(sd_skill.main.GetAsString("unit_cmd"),out unit_cmd))
        {
            return;
        }

        foreach (var fighter in unit_cmd.reg_units)
        {
            fighter.unit_ai.SpeicalAttack(wpos);
            if(single)
            {
                return; 
            }
        }
    }
}
