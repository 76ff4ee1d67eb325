/*
 * Counts damaging hits by the target. Every num hits (default 3), it spawns a unit of the target's
 * type on the same side near its body center. Each Update, the sp bar shows the count against num.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class Effect_UNIT_SPLIT_WITH_ATK_NUM : UnitEffect
{
    float max_attack_num;
    float cur_attack_num;
    string split_vfx;
    public override void OnStart()
    {
        base.OnStart();
        max_attack_num = sd.main.GetAsFloat("num", 3);
        split_vfx = sd.main.GetAsString("vfx", "");
        cur_attack_num = 0;
        target.EVENT_DAMAGE_TARGET += OnUnitAttack;
    }
    public override void Update(float delta)
    {
        base.Update(delta);
        target.sp_value_max = max_attack_num;
        target.sp_value = cur_attack_num;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_DAMAGE_TARGET -= OnUnitAttack;
    }

    public void OnUnitAttack(STG_Unit victim, float dam)
    {
        cur_attack_num++;
        // With num 3, the third hit spawns a copy and the count restarts from 0.
        if(cur_attack_num >= max_attack_num)
        {
            cur_attack_num = 0;
            Vector3 gen_pos = target.GetBodyCenter() + UnityEngine.Random.insideUnitCircle;
            var unit = STG_Unit.CreateUnit(target.sd, target.fraction, gen_pos);
            // Copying reduced_hp gives the new unit the same missing HP as the original.
            unit.reduced_hp = target.reduced_hp;
            if(!string.IsNullOrEmpty(split_vfx)) VEffect.CreateAtPos(split_vfx, unit.transform.position, null, true);
        }
    }
}
