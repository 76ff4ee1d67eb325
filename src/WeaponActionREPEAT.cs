/*
 * Fires the next weapon action num times at a fixed interval around tar_pos, after an optional
 * preparation delay. Call sets up the count, visuals and timer; Update emits the shots; End stops
 * the looping visual.
 */
using RTSTools;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using static STG;

public class WeaponActionREPEAT : WeaponAction
{
    int num;
    float interval;
    float prepare = 0;
    float rd_offset = 0;
    float size = 0;
    string vfx;
    string loop_vfx;
    VEffect loop_veffect = null;
    float num_left;
    float timer;

    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
        use_update = true;
        num = parseObj.GetAsInt("num", 1);
        interval = parseObj.GetAsFloat("interval", 0);
        prepare = parseObj.GetAsFloat("prepare", 0);
        vfx = parseObj.GetAsString("vfx", "");
        loop_vfx = parseObj.GetAsString("loop_vfx", "");
        rd_offset = parseObj.GetAsFloat("rd_offset", 0);
        size = parseObj.GetAsFloat("size", 0);
    }

    public override void Call()
    {

        if (wp_data != null && wp_data.cmd != null)
        {
            if (wp_data.cmd.HasValue("repeat_num"))
            {
                // A command's repeat_num replaces num, truncated.
                num = (int)wp_data.cmd.Get<float>("repeat_num").value;
            }
        }

        // A size of 0 falls back to aoe_size; a positive range scales both visuals.
        float range = size;
        if (range == 0 && wp_data != null)
            range = wp_data.aoe_size.value;

        if (range > 0)
        {
            if (!string.IsNullOrEmpty(vfx))
            {
                VEffect.CreateAtPos(vfx, tar_pos, range);
            }
            if (!string.IsNullOrEmpty(loop_vfx))
            {
                loop_veffect = VEffect.CreateAtPos(loop_vfx, tar_pos, range);
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(vfx))
            {
                VEffect.CreateAtPos(vfx, tar_pos);
            }
            if (!string.IsNullOrEmpty(loop_vfx))
            {
                loop_veffect = VEffect.CreateAtPos(loop_vfx, tar_pos);
            }
        }

        num_left = num;

        // Starting at interval - prepare makes the first shot come after about prepare seconds.
        // Interval 0.5 with prepare 1 starts at -0.5, fires near 1 s, then every 0.5 s. With
        // prepare 0 the first Update fires.
        timer = interval - prepare;
    }

    public override void Update()
    {
        base.Update();
        timer += STG.game_delta_time;
        if (timer > interval)
        {
            timer -= interval;
            // Each shot lands at a random point within rd_offset of tar_pos, with at most one shot
            // per frame.
            sd.Next(this, attacker, target, from_pos, tar_pos + (Vector3)UnityEngine.Random.insideUnitCircle * rd_offset, base_damage);
            num_left--;
            if (num_left <= 0)
            {
                End();
            }
        }
    }

    public override void End()
    {
        base.End();
        loop_veffect?.End();
    }
}
