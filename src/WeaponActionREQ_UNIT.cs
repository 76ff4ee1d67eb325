/*
 * Ensures the chain has a target unit. When none is given, it creates a stationed player unit at
 * tar_pos. It then continues the chain with that target, or passes an existing target through
 * unchanged.
 */
using UnityEngine;

/// <summary>
/// Create necessary unit that is not exsiting in battlefield
/// </summary>
public class WeaponActionREQ_UNIT : WeaponAction
{
    string unit;
    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
        unit = parseObj.object_value;
    }

    public override void Call()
    {
        base.Call();
        if (target == null)
        {
            SD_UNIT req_unit = null;
            // The unit is chosen in this order: the parsed name, then the command's summon unit,
            // then T_INSTANT_BOT.
            if (!string.IsNullOrEmpty(unit))
            {
                req_unit = SDBase<SD_UNIT>.dic[unit];
            }
            else
            {
                if (wp_data != null && wp_data.cmd != null && wp_data.cmd.unit_smn != null)
                {
                    req_unit = wp_data.cmd.unit_smn.sd;
                }
                else
                {
                    req_unit = SDBase<SD_UNIT>.dic["T_INSTANT_BOT"];
                }
            }

            target = STG_Unit.CreateUnit(req_unit, Fraction.PLAYER, tar_pos);
            target.SetAsStationed();
        }
        this.sd.Next(this, attacker, target, from_pos, tar_pos, base_damage);
    }
}
