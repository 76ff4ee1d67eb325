/*
 * Arcing lob: the projectile slides from its start toward the target's current point over a set
 * time while a parabolic offset lifts it. It hits the target, or only the ground, when the time
 * runs out. Height and time are either fixed values or derived from the launch distance.
 */
using UnityEngine;

public class PJT_Follow : PJTBase
{
    [Header("对地")]
    public bool     to_ground = false;
    
    [Header("弧度百分比(0~1)")]
    public float    ARC_HEIGHT_PERCENT;
    [Header("弧度使用绝对高度")]
    public bool     USE_FIXED_HEIGHT;
    [Header("弧度绝对高度值")]
    public float    ARC_HEIGHT_FIXED;
    [Header("固定飞行时间")]
    public float    FLY_TIME_FIXED    = 1.0f;
    [Header("使用固定飞行时间")]
    public bool     USE_FIXED_FLY_TIME;
    
    private Vector2 dir;
    private Vector3 last_pos;
    private float  flied_time;
    private float  desired_time;
    private Vector3 start_pos;

    private float   v_height;
    private Vector3 base_point;

    public override void Launch()
    {
        start_pos = from_pos;
        last_pos = start_pos;
        flied_time = 0;
        // This local shadows the field; only its normalized copy is stored below.
        Vector2 dir = to_pos - from_pos;
        if (USE_FIXED_FLY_TIME)
        {
            desired_time = FLY_TIME_FIXED;
        }
        else
        {
            // A distance of 10 at speed 5 gives 2 seconds of flight.
            desired_time = dir.magnitude / move_speed;
        }

        transform.position = from_pos;
        this.dir = dir.normalized;
        transform.rotation = Quaternion.FromToRotation(Vector3.left, dir);

        if (USE_FIXED_HEIGHT)
        {
            v_height = ARC_HEIGHT_FIXED;
        }
        else
        {
            // A distance of 10 with arc 0.3 gives a peak 3 units above the straight path.
            v_height = dir.magnitude * ARC_HEIGHT_PERCENT;
        }
        
        base_point = from_pos;
        base.Launch();
    }

    public override void SetAsPO(ParsableObject parseObj)
    {
        base.SetAsPO(parseObj);
        to_ground = parseObj.GetAsBool("to_ground", false);
        ARC_HEIGHT_PERCENT = parseObj.GetAsFloat("arc", 0);
        // The mere presence of the key turns the option on; fixed_time also supplies the time,
        // which is 0 if no number is given.
        USE_FIXED_HEIGHT = parseObj.Has("use_fixed_ht");
        ARC_HEIGHT_FIXED = parseObj.GetAsFloat("fixed_ht", 0);
        USE_FIXED_FLY_TIME = parseObj.Has("fixed_time");
        FLY_TIME_FIXED = parseObj.GetAsFloat("fixed_time", 0);
    }

    protected override void Update()
    {
        base.Update();
        if (STG.self.paused)
            return;
        if (state == PJT_STATE.FIRED)
        {
            // Ground shots keep the launch point; otherwise the end of the path follows a living
            // unit or a transform.
            if (!to_ground)
            {
                if (unit_target && !unit_target.dead)
                {
                    to_pos = unit_target.GetBodyCenter();
                }
                else if (tf_target)
                {
                    to_pos = tf_target.position;
                }
            }

            flied_time += STG.game_delta_time;
            
            // 进度比
            float progress = flied_time / desired_time;
            // 基础位置向目标位置移动
            base_point = Vector3.Lerp(start_pos, to_pos, progress);
            // 高度的偏移 二次方曲线 -> y = 1-x^2 -> y = x(2-x)
            float v_progress = 1 - Mathf.Pow(progress * 2 - 1, 2);

            // The offset peaks at mid flight: progress 0.25 gives 1 - 0.25 = 0.75 of v_height, 0.5
            // gives the full height, and 1 gives zero. Vector3.Lerp clamps progress at 1, so the
            // base point stops at the target.
            transform.position = base_point + v_progress * v_height * Vector3.up;
            
            if (res && res.face_enemy)
            {
                // Facing follows the actual movement since the last frame, arc included.
                dir = transform.position - last_pos;
                transform.up = dir;
            }
            
            if (res && res.auto_rotate_speed > 0)
            {
                transform.Rotate(new Vector3(0, 0, res.auto_rotate_speed * STG.game_delta_time));
            }

            // Fires in the frame that passes desired_time; Hit releases the projectile, so this
            // happens once.
            if (flied_time > desired_time)
            {
                if (!to_ground)
                {
                    Hit(unit_target);
                }
                else
                {
                    Hit(null);
                }
            }

            last_pos = transform.position;
        }
    }

    public override void Hit(STG_Unit bto)
    {
        base.Hit(bto);
        StartRelease();
    }

}
