/*
 * Drives a rocket that first rises at a random, mirrored angle, then turns toward a live target,
 * or toward the last target point if there is none, and hits when close. Launch sets the start
 * point, the speed and the first heading. Each unpaused Update moves the rocket by the current
 * velocity. During the rise it slows down and does not steer. After the rise it bends its heading
 * toward the target a little more each frame and speeds back up. Hit shakes the screen if set and
 * starts the release.
 */
using DG.Tweening;
using UnityEngine;

public class PJT_Rocket : PJTBase
{
    Vector3 velo = Vector3.zero;
    [Header("上升时间(秒)")]
    public float MAX_RISING_TIME = .7f;
    float MAX_FOLLOW_TIME = 3; //最大跟随时间
    float RISE_SPEED = 4; //上升速度

    float timer; // 计时器

    [Header("对地")]
    public bool to_ground;

    [Header("最大速度")]
    public float MAX_SPEED = 8;

    float speed; // 当前速度

    float lerp_value_init = .15f; //初始跟随系数
    float lerp_value_max = 1; //最大跟随系数
    float lerp_value; //当前跟随系数

    [Header("初始角度(度), 0=向上, 90=向目标水平")]
    public float INIT_LAUNCH_ANGLE;

    [Header("初始角度随机+-变动(度)")]
    public float INIT_LAUNCH_ANGLE_RD = 5;

    [Header("震动镜头")]
    public bool shake_screen = true;

    public override void Launch()
    {
        res.Reset();
        transform.position = from_pos;
        if (unit_target && !unit_target.dead)
            to_pos = unit_target.GetBodyCenter();

        timer = 0;
        speed = MAX_SPEED;

        bool isLeft;
        if (unit_attacker != null)
        {
            // A focus value below 0.5 counts as left; without an attacker the side is a coin flip.
            isLeft = (unit_attacker.ani.focus_dir_atk < 0.5f);
        }
        else
        {
            isLeft = (Random.value > 0.5f);
        }

        // The spread is added before the side sign is applied, so a side only mirrors the angle.
        // For example, an angle of 30 with a random +2 gives 32, and a left launch gives -32,
        // which turns the up vector about the z axis.
        Vector3 dir_ = Quaternion.AngleAxis((INIT_LAUNCH_ANGLE + Random.Range(-INIT_LAUNCH_ANGLE_RD, INIT_LAUNCH_ANGLE_RD)) * (isLeft ? -1 : 1), Vector3.forward) * Vector2.up;

        velo = dir_.normalized * speed;

        base.Launch();
    }

    void OnDrawGizmos()
    {
        // Draws 36 spokes, one every 10 degrees, with 0 (straight up) in red, as a guide for
        // picking launch angles.
        for (int i = 0; i < 36; i++)
        {
            if (i == 0)
            {
                Gizmos.color = Color.red;
            }
            else
            {
                Gizmos.color = Color.green;
            }

            Vector3 dir = Quaternion.AngleAxis(i * 10, Vector3.forward) * Vector2.up;
            Gizmos.DrawLine(transform.position, transform.position + dir);
        }
    }

    public override void SetAsPO(ParsableObject parseObj)
    {
        base.SetAsPO(parseObj);
        to_ground = parseObj.GetAsBool("to_ground");
        MAX_RISING_TIME = parseObj.GetAsFloat("max_rise");
        MAX_SPEED = parseObj.GetAsFloat("max_speed");
        INIT_LAUNCH_ANGLE = parseObj.GetAsFloat("init_angle");
        INIT_LAUNCH_ANGLE_RD = parseObj.GetAsFloat("init_angle_rd", 5);
        this.shake_screen = parseObj.GetAsBool("shake_screen");
    }

    protected override void Update()
    {
        base.Update();

        if (STG.self.paused) return;
        if (state == PJT_STATE.INVALID) return;

        // The move uses last frame's velocity before any speed change, so the first frame after
        // Launch still moves at MAX_SPEED.
        transform.position += velo * STG.game_delta_time;

        //steering
        if (!to_ground && unit_target && !unit_target.dead)
            to_pos = unit_target.GetBodyCenter(); //update to pos
        else
        {
            // When aiming at the ground or the target is gone, the aim point drifts by a small
            // random offset each frame instead of following a unit.
            to_pos += Random.insideUnitSphere * .1f; //base on ground
        }

        timer += STG.game_delta_time; //count timer
        if (timer < MAX_RISING_TIME) //before rising finished
        {
            // Speed falls from RISE_SPEED toward 10% of it. With 4 and a rise of 0.7 s, at 0.35 s
            // the speed is 2.2, and near the end it is close to 0.4.
            speed = Mathf.Lerp(RISE_SPEED, RISE_SPEED * .1f, (timer / MAX_RISING_TIME));
            velo = velo.normalized * speed;
            transform.up = velo; //patch rotation
            if (unit_target && !unit_target.dead)
            {
                to_pos = unit_target.GetBodyCenter();
                to_pos.z = 0;
            }
            else if (tf_target)
            {
                to_pos = tf_target.position;
            }
            // Returning here skips steering and the hit check, so a rocket cannot hit while it is
            // still rising.
            return;
        }

        to_pos.z = 0;
        Vector3 dir = to_pos - transform.position;
        dir.z = 0;

        //modify the diretion
        float value = (timer - MAX_RISING_TIME) / MAX_FOLLOW_TIME;
        value = Mathf.Clamp01(value);
        // The steering weight grows from 0.15 to 1 over 3 s after the rise. For example, 1.5 s
        // after the rise gives 0.5, so the weight is 0.575. From 3 s on, the heading snaps
        // straight to the target.
        lerp_value = Mathf.Lerp(lerp_value_init, lerp_value_max, value);
        Vector3 new_velo = Vector3.Lerp(velo.normalized, dir.normalized, lerp_value);

        // Each frame closes 10% of the gap to MAX_SPEED, which depends on frame rate. From 0.4
        // with a maximum of 8, the first frame gives 1.16.
        speed = Mathf.Lerp(speed, MAX_SPEED, .1f);

        velo = new_velo.normalized * speed;

        transform.up = velo; //patch rotation

        //触发击中
        if (dir.magnitude < .3f)
        {
            // A hit is reached by distance alone, with no unit passed in.
            Hit(null);
        }
    }

    public override void Hit(STG_Unit bto)
    {
        base.Hit(bto);

        if (shake_screen)
        {
            STG.self.ShakeScreen(transform.position, 1, .1f);
        }

        StartRelease();
    }
}
