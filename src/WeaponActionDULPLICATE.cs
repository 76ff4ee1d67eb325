/*
 * Spawns a player-side copy of the target near tar_pos. A command's main unit is recreated through
 * its command, a summon is recreated as a summon, and a plain unit is recreated from its
 * definition. With no target, the weapon command's summon is used. The copy is stationed, can be
 * given a lifetime, and plays a vfx.
 */
using System;
using UnityEngine;
using UnityEngine.Video;

public class WeaponActionDULPLICATE : WeaponAction
{
    string VFX;
    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
        VFX = parseObj.GetAsString("vfx");
       
    }
    public override void Call()
    {
        base.Call();

        // Offsets the spawn point by up to 1.5 units.
        var pos = tar_pos +(Vector3)( UnityEngine.Random.insideUnitCircle*1.5f);
        // -1 means no lifetime override; any larger command value, for example 5, becomes both
        // life_time and max_life_time.
        float ttttt = -1;
        if (wp_data.cmd.HasValue("dulplicate_time"))
        {
            ttttt = wp_data.cmd.Get<float>("dulplicate_time").value;
        }
        STG_Unit unit=null;
        if (target != null)
        {
            // A target whose command matches neither its main unit nor its summon produces no
            // copy.
            if (target.cmd != null)
            {
                if (target.cmd.unit_main != null && target.sd == target.cmd.unit_main.sd)
                {
                    unit=STG_Unit.CreateUnitWithCMD(target.cmd, Fraction.PLAYER, pos);

                } else if (target.cmd.unit_smn != null && target.sd == target.cmd.unit_smn.sd)
                {
                    unit = STG_Unit.CreateUnitAsSMN(target.cmd, Fraction.PLAYER, pos);
                }
            }
            else
            {
                unit = STG_Unit.CreateUnit(target.sd, Fraction.PLAYER, pos);
            }
        }
        else
        {
            if (wp_data.cmd.unit_smn != null)
            {
				unit = STG_Unit.CreateUnitAsSMN(wp_data.cmd, Fraction.PLAYER, pos);
            }
        }
        // Only a created unit is stationed, timed and given the effect; otherwise the call does
        // nothing further.
        if (unit != null)
        {
            unit.SetAsStationed(0);
            if (ttttt > -1)
            {
                unit.life_time = ttttt;
                unit.max_life_time = ttttt;

            }
            VEffect.CreateAtPos(VFX, pos);
        }

    }
}
