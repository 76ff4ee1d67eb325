/*
 * Teleports all of the command's units to the target, scattering them and clearing their combat
 * state. It can also heal them and fire a weapon there, then it resets the formation.
 */
using UnityEngine;

public class SK_TELEPORT_CHRNO : SK_TELEPORT_BASE
{
    public override void Trigger(Vector3 wpos)
    {
        base.Trigger(wpos);

        Teleport(wpos);
    }

    public override void Teleport(Vector2 wpos)
    {
        base.Teleport(wpos);

        DoTeleport(wpos);
    }

    public void DoTeleport(Vector2 wpos)
    {
        var heal_rate = cmd.Get<float>("heal_rate").value;

        var units = STG.self.command.units;

        var num = (float)units.Count;
        // The scatter radius grows with unit count: 15 units give radius 1, and 30 give radius 2.
        var range = num / 15f;
        foreach (var fighter in units)
        {
            VEffect.CreateAtPos("H_CHRNO_FIGHTER_TP_EFFECT", fighter.transform.position);

            var new_pos = (Vector3)(wpos + UnityEngine.Random.insideUnitCircle * range);

            fighter.move.WarpTo(new_pos);
            if (fighter.unit_ai != null)
            {
                fighter.unit_ai.battle_target = null;
                fighter.unit_ai.guard_pos = new_pos;

                fighter.unit_ai.Interupt();

                // Healing runs only for units with an AI and lowers reduced_hp by a share of max
                // HP: 0.25 of 200 removes 50, floored at 0.
                if(heal_rate>0f)
                {
                    fighter.reduced_hp -= fighter.unit_data.max_hp.value * heal_rate;

                    if(fighter.reduced_hp < 0f)
                    {
                        fighter.reduced_hp = 0f;
                    }
                }
        }
        }

        // Runs once per teleport, after the loop, when enabled.
        if (cmd.Get<bool>("use_weapon").value)
        {
            if (SDBase<SD_Weapon>.Has(sd_skill.weapon))
            {
                SDBase<SD_Weapon>.dic[sd_skill.weapon].TriggerAt(cmd.weapon_main, wpos, wpos);
            }
        }

        VEffect.CreateAtPos("H_CHRNO_FIGHTER_TP_AREA", wpos);

        // The formation is re-seeded at the landing point after the units have been warped.
        STG.self.command.FormationInitPos(wpos);
    }
}
