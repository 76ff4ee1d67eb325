/*
 * Refunds every other equipped skill by resetting its cooldown and adding one charge, capped at
 * the maximum.
 */
using UnityEngine;

public class SK_SKILL_REFRESH : Skill
{
    public override void Trigger(Vector3 wpos)
    {
        base.Trigger(wpos);

        if(STG.self==null)
        {
            return;
        }

        if (sd_skill.main.Has("veffect"))
        {
            VEffect.CreateAtPos(sd_skill.main.GetAsString("veffect"), wpos);
        }

        foreach (var charger in STG.self.eq_skill)
        {
            if(charger!=null && charger.skill != this && charger.sd.type == CmdBaseType.SKILL)
            {
                charger.charger.cur_cd = 0;
                charger.charger.charges += 1;
                // A skill already at 2 of 2 charges goes to 3 and is clamped back to 2, but its
                // cooldown is still reset.
                if(charger.charger.charges> charger.charger.max_charges)
                {
                    charger.charger.charges = charger.charger.max_charges;
                }
            }
        }
    }
}
