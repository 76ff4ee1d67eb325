/*
 * Raises a corpse target as a new unit of the corpse's stored soul definition near the corpse,
 * then kills the corpse. Targets that are not corpses are ignored, and no next action is called.
 */
using UnityEngine;

public class WeaponActionREVIVE : WeaponAction
{
    float life_time;
    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
        life_time = parseObj.GetAsFloat("life", 0);
    }

    public override void Call()
    {
        if (target is CORPSE)
        {
            CORPSE corpse = (CORPSE)target;
            Fraction final_fraction = Fraction.PLAYER;
            // Without an attacker the new unit joins PLAYER. The spawn point near the attacker is
            // replaced by one within 0.5 of the corpse's body centre whenever the corpse still
            // exists.
            if (attacker)
            {
                final_fraction = attacker.fraction;
                tar_pos = attacker.transform.position + (Vector3)Random.insideUnitCircle;
            }
            if (target)
            {
                tar_pos = target.GetBodyCenter() + Random.insideUnitCircle * .5f;
            }
            if (SDBase<SD_UNIT>.dic.ContainsKey(corpse.soul_sd.name))
            {
                STG_Unit new_unit = STG.self.CreateUnitFromSD(corpse.soul_sd.name, tar_pos, final_fraction);
                // A positive life limits the new unit's lifetime, and player units are registered
                // with the command.
                if (life_time > 0)
                {
                    new_unit.max_life_time = life_time;
                    new_unit.life_time = life_time;
                }
                if (new_unit.fraction == Fraction.PLAYER)
                {
                    STG.self.command.RegUnit(new_unit);
                }
            }
            // The corpse dies even when its soul definition is unknown and no unit was created.
            target.Die(true);
        }
    }
}
