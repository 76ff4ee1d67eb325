/*
 * Fires a straight-line piercing projectile that can hit many units and is released after it
 * covers a set distance or reaches a hit limit. Launch reads the range ("len", default 6) and the
 * hit limit, then fixes the direction toward the target. Update moves it along that fixed
 * direction while it is flying and counts the distance. Hit ignores repeat hits on the same unit.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// 穿甲弹，穿过一定距离后回收
/// </summary>
public class PJT_Through : PJT_Collide
{
    protected Vector3 dir;
    protected float flied_lenght = 0;
    protected float desired_length = 0;
    protected List<STG_Unit> hitted_units = new List<STG_Unit>(); //已经击中的单位
    float max_hit_num; //最大击中数量,-1为无限

    public override void Launch()
    {
        float min_length = wp_action.po.GetAsFloat("len", 6);

        //获取最大击中数量
        max_hit_num = -1; //默认无限
        // The action's "max_hit" takes priority over the weapon's "pjt_max_hit"; if neither is
        // set, -1 means no limit.
        if (wp_action.po.Has("max_hit"))
        {
            max_hit_num = wp_action.po.GetAsFloat("max_hit", -1);
        }
        else if (wp_data != null && wp_data.cmd != null && wp_data.cmd.HasValue("pjt_max_hit"))
        {
            max_hit_num = wp_data.cmd.Get<float>("pjt_max_hit").value;
        }

        //init
        hitted_units.Clear();

        transform.position = from_pos;
        if (unit_target != null)
        {
            to_pos = unit_target.GetBodyCenter();
        }

        desired_length = min_length;
        flied_lenght = 0;

        //直射
        Vector3 dir_ = to_pos - from_pos;
        dir_.z = 0;
        // The direction is fixed here, with no homing. If the target point equals the start point,
        // the normalized vector is zero, so the projectile stays in place but is still released
        // once the counted distance passes the range.
        dir = dir_.normalized;

        if (res && res.face_enemy)
            transform.up = dir;

        base.Launch();
    }

    public override void SetAsPO(ParsableObject parseObj)
    {
        base.SetAsPO(parseObj);
    }

    protected override void Update()
    {
        base.Update();

        //paused
        if (STG.self.paused) return;

        if (state == PJT_STATE.FLYING)
        {
            //pos
            transform.position += dir * move_speed * STG.game_delta_time;
            // Distance is counted from speed times time, not from the actual movement.
            flied_lenght += move_speed * STG.game_delta_time;

            if (flied_lenght > desired_length)
            {
                //life end
                StartRelease();
            }
        }

        if (res && res.auto_rotate_speed > 0)
        {
            // The spin applies in every state, not only while flying.
            transform.Rotate(new Vector3(0, 0, res.auto_rotate_speed * STG.game_delta_time));
        }
    }

    public override void Hit(STG_Unit bto)
    {
        if (state == PJT_STATE.INVALID) return;


        //已经击中过的单位不再触发击中
        if (hitted_units.Contains(bto)) return;
        // A null unit is recorded like any other, so only the first null hit gets through.
        hitted_units.Add(bto);


        base.Hit(bto);

        //结束
        if (max_hit_num > 0 && hitted_units.Count >= max_hit_num)
        {
            StartRelease();
        }
    }
}
