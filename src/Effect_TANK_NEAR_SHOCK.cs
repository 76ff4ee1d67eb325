/*
 * While active, the host unit's sp_value_max is replaced by the command's "sp" value, and OnEnd
 * restores the original. Each update, if a whole charge is stored and reload is full, every
 * MONSTER-layer troop within counter_distance is hit with the command's main weapon. If any troop
 * was hit, one charge is spent and reload restarts from zero. Charges regain 0.2 per second,
 * reload fills with game time up to the weapon's reload, and sp_value shows only whole charges.
 */
using UnityEngine;

public class Effect_TANK_NEAR_SHOCK : UnitEffect
{
    WeaponData wp;
    float distance;
    float sp_cur;
    float consume;
    float reload;

    float original_sp;

    public override void OnStart()
    {
        base.OnStart();
        wp = link_cmd.weapon_main;
        original_sp = target.sp_value_max;
        target.sp_value_max = link_cmd.Get<float>("sp").value;
        distance = link_cmd.Get<float>("counter_distance").value;
        consume = 1.0f;
        sp_cur = target.sp_value_max;
        // Reload starts full, so the first counter can fire at once.
        reload=wp.reload.value;
    }
    public override void OnEnd()
    {
        base.OnEnd();
        target.sp_value_max = original_sp;
    }

    /// <summary>
    /// OverlapCircleNonAlloc fills at most these 10 slots, so colliders beyond ten in range are not
    /// countered.
    /// </summary>
    Collider2D[] cols=new Collider2D[10];
    public override void OnUpdate()
    {
        base.OnUpdate();
        // reload equals wp.reload.value only after the clamp further down has capped it, so this
        // test means the reload is full.
        if (sp_cur >= consume && reload== wp.reload.value)//reload.value means stop charging
        {
            int size = Physics2D.OverlapCircleNonAlloc(target.transform.position,distance,cols,ConstData.GetLayerMask(Fraction.MONSTER));
            if (size > 0)
            {
                int current_counter = 0;
                for (int i = 0; i < size; i++)
                {
                    var unit = cols[i].GetComponent<STG_Unit>();
                    if (unit.sd.unit_type == UNIT_TYPE.TROOP)//只反击地方机甲，忽略载具和建筑
                    {
                        wp.sd.TriggerAt(wp, unit, target.GetBodyCenter(), null);
                        current_counter ++;
                    }
                }
                if (current_counter > 0)
                {
                    sp_cur -= consume;
                    reload = 0f;
                }
            }

        }
        // At 0.2 per second, one charge comes back every 5 seconds.
        sp_cur += STG.game_delta_time * 0.2f;//用这个不受游戏倍速影响
        reload += STG.game_delta_time;//用这个不受游戏倍速影响

        if (sp_cur > target.sp_value_max) {
            sp_cur = target.sp_value_max;
        }
        if (reload> wp.reload.value) {
            reload = wp.reload.value;
        }
        // Rounds down to whole charges: sp_cur 2.7 with consume 1 shows 2.
        target.sp_value = (int)(sp_cur / consume) * consume;

    }
}
