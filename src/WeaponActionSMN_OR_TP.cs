/*
 * Keeps a summoned unit single. When the first unit found with the needed definition is alive, it
 * is warped to the spawn point and the chain continues with it. Otherwise the unit is summoned as
 * usual.
 */
using UnityEngine;

/// <summary>
/// Deploy unit if the unit is not existed, teleport to pos if the unit is Existed
/// </summary>
public class WeaponActionSMN_OR_TP : WeaponActionSMN
{
    protected override void DoCreateUnit(Vector2 tar_pos)
    {
        STG_Unit the_summond_unit = null;
        SD_UNIT needed_unit = null;
        if (string.IsNullOrEmpty(unit_name))
        {
            needed_unit = wp_data.cmd.unit_smn.sd;
        }
        else
        {
            needed_unit = SDBase<SD_UNIT>.dic[unit_name];
        }

        // The loop stops at the first unit with this definition. If that unit is dead, a new one
        // is summoned even if another live copy exists.
        foreach (var u in STG.self.unit_manager.all.Keys)
        {
            if (u.sd == needed_unit)
            {
                the_summond_unit = u;
                break;
            }
        }

        if (the_summond_unit == null || the_summond_unit.dead)
        {
            base.DoCreateUnit(tar_pos);
        }
        else
        {
            the_summond_unit.move.WarpTo(tar_pos);
            sd.Next(this, attacker, the_summond_unit, from_pos, tar_pos, base_damage);
        }
    }
}
