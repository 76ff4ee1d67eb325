/*
 * Turns the attacker into the unit named by target, has it make a special attack at tar_pos, then
 * turns it back. The unit to restore is captured first: the command's main unit when the attacker
 * has a command, else its current definition.
 */
using UnityEngine;

/// <summary>
/// 伏击型攻击,在状态期间敌人无法交战
/// 在攻击(替换单元)攻击后变回普通单元
/// </summary>
public class WeaponActionTRANSFORM_ATTACK : WeaponAction
{
    string transform_target;
    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
        transform_target = parseObj.GetAsString("target","");
    }

    public override void Call()
    {
        base.Call();
        if(attacker==null) { return; }
        SD_UNIT source_unit = attacker.sd;
        if (attacker.cmd != null) { source_unit = attacker.cmd.unit_main.sd; }
        var spu=SDBase<SD_UNIT>.dic[transform_target];
        attacker.Transform(spu, null,()=>
        {
            // If the attacker died during the transformation, no attack is made and it is not
            // turned back.
            if ((attacker != null) && (!attacker.dead))
            {
                attacker.unit_ai.SpeicalAttack(tar_pos,()=>
                {
                    attacker.Transform(source_unit,attacker.cmd,null);
                });
            }
        });
    }
}
