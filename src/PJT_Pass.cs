/*
 * Timed arcing throw that can chain. It flies a fixed time on a fixed-height arc, and on reaching
 * a unit it may relaunch itself from the landing point toward another unit found nearby, up to
 * BOUNC_TIME times, before releasing. The bounce count and the list of hit colliders are set up in
 * Start and are not reset by Launch.
 */
using System.Collections.Generic;
using UnityEngine;

public class PJT_Pass : PJTBase
{
    [Header("对地")]
    public bool     to_ground = false;

    [Header("固定飞行时间")]
    public float    FLY_TIME_FIXED    = 1.0f;
    
    [Header("弧度绝对高度值")]
    public float    ARC_HEIGHT_FIXED;
    
    [Header("判定距离")]
    public float    HIT_RANGE;
    
    private Vector2 dir;
    private float  flied_time;
    private float  desired_time;
    private Vector3 start_pos;
    
    private float   v_height;
    private Vector3 base_point;

    public bool     BOUNC_REPEAT;
    public float    BOUNC_TIME = 1;
    /// <summary>
    /// Bounces done so far; Hit compares it with BOUNC_TIME.
    /// </summary>
    protected float v_bounc;
    /// <summary>
    /// Colliders of units already hit, used when BOUNC_REPEAT is off to pick a different unit on
    /// each bounce.
    /// </summary>
    private List<Collider2D> hitted;

    public override void Start()
    {
        base.Start();
        v_bounc = 0;
        hitted = new List<Collider2D>();
    }

    public override void Launch()
    {
        start_pos   = from_pos;
        flied_time  = 0;
        Vector2 dir = to_pos - from_pos;
        desired_time = FLY_TIME_FIXED;

        transform.position  = from_pos;
        this.dir            = dir.normalized;
        transform.rotation  = Quaternion.FromToRotation(Vector3.left, dir);
        v_height            = ARC_HEIGHT_FIXED;
        base_point          = from_pos;
        
        base.Launch();
    }

    public override void SetAsPO(ParsableObject parseObj)
    {
        base.SetAsPO(parseObj);
        to_ground      = parseObj.GetAsBool("to_ground", false);
        ARC_HEIGHT_FIXED    = parseObj.GetAsFloat("height", 1);
        FLY_TIME_FIXED = parseObj.GetAsFloat("time", 1);
        BOUNC_TIME = parseObj.GetAsFloat("bounc", 1);
        BOUNC_REPEAT = parseObj.GetAsBool("repeat", false);
        HIT_RANGE = parseObj.GetAsFloat("range", 1);
    }

    protected override void Update()
    {
        base.Update();
        if (STG.self.paused)
            return;
        if (state == PJT_STATE.FIRED)
        {
            // Only a living unit target is tracked here; a transform target is not followed.
            if (!to_ground)
            {
                if (unit_target && !unit_target.dead)
                {
                    to_pos = unit_target.GetBodyCenter();
                }
            }

            flied_time += STG.game_delta_time;
            
            // 进度比
            float progress = flied_time / desired_time;
            // 基础位置向目标位置移动
            base_point = Vector3.Lerp(start_pos, to_pos, progress);
            // 高度的偏移 二次方曲线 -> y = 1-x^2 -> y = x(2-x)
            float v_progress = 1 - Mathf.Pow(progress * 2 - 1, 2);

            transform.position = base_point + v_progress * v_height * Vector3.up;
            
            if (res && res.face_enemy)
            {
                // Uses the direction stored at Launch, so the facing does not follow the arc.
                transform.up = dir;
            }
            
            if (res && res.auto_rotate_speed > 0)
            {
                transform.Rotate(new Vector3(0, 0, res.auto_rotate_speed * STG.game_delta_time));
            }

            if (flied_time > desired_time)
            {
                if (!to_ground)
                {
                    Hit(unit_target);
                }
                else
                {
                    // A ground shot still hits its unit if the unit's position is within HIT_RANGE
                    // of the landing point.
                    if (unit_target != null && Vector2.Distance(unit_target.transform.position, to_pos) <= HIT_RANGE)
                    {
                        Hit(unit_target);
                    }
                    else
                    {
                        Hit(null);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unlike the base Hit, no attacker hit event is raised here.
    /// </summary>
    public override void Hit(STG_Unit bto)
    {
        if (res.vfx_hit != "")
            VEffect.CreateAtPos(res.vfx_hit, transform.position);
        if (res.sfx_hit != "")
            SFX.self.PlayAt(res.sfx_hit, transform.position);
        if (debug)
            return;
        call_back?.Invoke(bto, transform.position);
        // 弹射功能
        if (bto != null && v_bounc < BOUNC_TIME)
        {
            Bounc();
        }
        else
        {
            StartRelease();
        }
    }

    public void Bounc()
    {
        bool result = false;
        v_bounc++;
        // --------------- 搜索周边目标 -----------------
        LayerMask layerMask = ConstData.GetLayerMask(fraction);
        // The search radius is the weapon's attack range, centred on the point just reached.
        var cols = Physics2D.OverlapCircleAll(to_pos, wp_data.attack_range.value, layerMask);
        // --------------- 设置投射物信息 -----------------
        if (cols != null && cols.Length > 0)
        {
            // 弹射是否会反复攻击数个敌人单位
            if (BOUNC_REPEAT)
            {
                // Any collider in range may be chosen, including one on the unit just hit, so
                // repeat mode can strike the same unit again.
                unit_target = cols[Random.Range(0, cols.Length)].GetComponentInParent<STG_Unit>();
                from_pos    = to_pos;
                to_pos      = unit_target.transform.position + (Vector3)Random.insideUnitCircle * HIT_RANGE;
                // Relaunching restarts the timer and reseeds the base target point, so the switch
                // to a new target is not treated as a jump.
                Launch();
                result      = true;
            }
            else
            {
                foreach (var col in cols)
                {
                    if (col.gameObject != unit_target.gameObject && !hitted.Contains(col))
                    {
                        // Adds the current target's own collider to hitted before the target
                        // changes.
                        hitted.Add(unit_target.gameObject.GetComponent<Collider2D>());
                        unit_target = col.GetComponentInParent<STG_Unit>();
                        from_pos    = to_pos;
                        to_pos      = unit_target.transform.position + (Vector3)Random.insideUnitCircle * HIT_RANGE;
                        Launch();
                        result      = true;
                        break;
                    }
                }
            }
        }
        // Finding no other unit in range ends the chain.
        if (!result)
        {
            StartRelease();
        }
    }
}
