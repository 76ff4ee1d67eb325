/*
 * Short-lived battle effects that link two endpoints, each given as a unit, a transform or a world
 * position. SetData runs SetFromTo, SetRes and SetTime in that order and then clears tobedel, so
 * subclasses can rely on the endpoints being known when they fetch resources. OnUpdate advances an
 * effect and sets tobedel when it has finished, and End releases what it holds. The line subclass
 * draws an arched LineRenderer with optional start and end effects. The projectile subclass flies
 * a pooled projectile to its target and then fires hit effects and a callback. The VEffect
 * subclass keeps one effect on a unit or a pinned screen point.
 */
using UnityEngine;
using System;
using DG.Tweening;



//起始和結束的物件類, 依戰鬥單位.
public class UI_CMD_VFX
{
    public STG_Unit target;
    public STG_Unit source;

    public Transform tf_target;
    public Transform tf_source;

    //vfx type, and from source unit -> to target unit(vector2? or unit?)
    //vfx type -> bullet path && hit effect ,buff vfx hold on source/target
    public float life_time;
    public string vfx_string;//VEffect or USER_VFX_RESOURCE
    /// <summary>
    /// Set when the effect is finished or lacks its resource; SetData clears it as its last step.
    /// </summary>
    public bool tobedel;//mustberemoved.

    public virtual void SetData(string res, object target, object source, float time)
    {
        SetFromTo(target, source);
        SetRes(res);
        SetTime(time);
        tobedel = false;
    }

    public virtual void SetRes(string res)
    {
        this.vfx_string = res;
    }

    public virtual void SetTime(float time)
    {
        this.life_time = time;
    }

    public Vector3 to_pos = Vector3.zero;
    public Vector3 from_pos = Vector3.zero;

    public virtual void OnUpdate()
    {
    }

    /// <summary>
    /// Each end keeps only the first matching kind. A unit fills target or source, a transform
    /// fills tf_target or tf_source, and a Vector3 fills to_pos or from_pos. Null or any other type
    /// leaves all three unchanged.
    /// </summary>
    public virtual void SetFromTo(object target, object source)
    {
        if (target is STG_Unit)
        {
            this.target = (STG_Unit)target;
        }
        else
        if (target is Transform)
        {
            this.tf_target = (Transform)target;
        }
        else
        if (target is Vector3)
        {
            this.to_pos = (Vector3)target;
        }

        if (source is STG_Unit)
        {
            this.source = (STG_Unit)source;
        }
        else
        if (source is Transform)
        {
            this.tf_source = (Transform)source;
        }
        else
        if (source is Vector3)
        {
            this.from_pos = (Vector3)source;
        }
    }

    public virtual void End()
    {

    }
}

/// <summary>
/// 有起始端和結束端的類線型表現
/// </summary>
public class UI_CMD_VFX_LINE : UI_CMD_VFX
{
    public Line_RES line_res;
    protected VEffect veffect_start;
    protected VEffect veffect_end;

    public override void SetRes(string res)
    {
        base.SetRes(res);

        // The pooled item is looked up by the resource name and cast to Line_RES; a missing item
        // flags the effect.
        line_res = (Line_RES)STG.self.pool.GetPoolItem(res);
        if (line_res == null)
        {
            tobedel = true;
        }
    }

    public override void OnUpdate()
    {
        // A positive life_time counts down by game time. Zero or less means no timeout, and the
        // line then lasts until an end is lost. Example: 1.0 at 0.02 per frame ends after about 50
        // frames.
        if (life_time > 0) {
            life_time -= STG.game_delta_time;
            if (life_time <= 0)
            {
                tobedel = true;
            }
        }

        // Each end must be a live unit or a transform. With only a position for either end, the
        // line is flagged and returns here at once.
        if ((target && target.dead) || (source && source.dead)
            || (target == null && tf_target == null)
            || (source == null && tf_source == null))
        {
            tobedel = true;
            return;
        }

        if (!string.IsNullOrEmpty(line_res.vfx_start))
        {
            // Created once: a transform end places the effect at its position, and otherwise it is
            // attached to the source unit. Later frames move it to the unit's body centre or the
            // transform.
            if (veffect_start == null)
            {
                if (source == null && tf_source != null)
                {
                    veffect_start = VEffect.CreateAtPos(line_res.vfx_start, tf_source.position);
                }
                else
                {
                    veffect_start = VEffect.CreateAtUnit(line_res.vfx_start, source);
                }
            }
            else
            {
                if (source)
                {
                    veffect_start.transform.position = (Vector3)source.GetBodyCenter();
                } else
                if (tf_source)
                {
                    veffect_start.transform.position = tf_source.position;
                } else
                {
                    veffect_start.transform.position = from_pos;
                }
            }
        }

        if (!string.IsNullOrEmpty(line_res.vfx_end))
        {
            // Same scheme as the start effect, applied to the target end.
            if (veffect_end == null)
            {
                if (target == null && tf_target != null)
                {
                    veffect_end = VEffect.CreateAtPos(line_res.vfx_end, tf_target.position);
                }
                else
                {
                    veffect_end = VEffect.CreateAtUnit(line_res.vfx_end, target);
                }
            }
            else
            {
                if (target)
                {
                    veffect_end.transform.position = (Vector3)target.GetBodyCenter();
                } else
                if (tf_target)
                {
                    veffect_end.transform.position = tf_target.position;
                } else
                {
                    veffect_end.transform.position = to_pos;
                }
            }
        }

        RenderLine();


    }

    public void RenderLine()
    {
        // Ends are resolved in the same order as in OnUpdate: unit body centre, then transform,
        // then the stored position.
        Vector3 from_pos = Vector3.zero;
        Vector3 to_pos = Vector3.right;
        if (source)
        {
            from_pos = (Vector3)source.GetBodyCenter();
        }
        else if (tf_source)
        {
            from_pos = tf_source.position;
        }
        else
        {
            from_pos = this.from_pos;
        }

        if (target)
        {
            to_pos = (Vector3)target.GetBodyCenter();
        }
        else if (tf_target)
        {
            to_pos = tf_target.position;
        }
        else
        {
            to_pos = this.to_pos;
        }

        LineRenderer _lineRenderer = line_res.lr;
        float bowHeight = 0.5f;

        if (bowHeight == 0){
            var simpleLine = new Vector3[2]{
                from_pos,
                to_pos
            };
            _lineRenderer.positionCount = 2;
            _lineRenderer.SetPositions(simpleLine);
            return;
        }

        // Gives about ten segments per unit of distance, plus one point for the end. Each point is
        // raised by bowHeight·t·(1−t), which is zero at both ends and 0.125 at the middle. A
        // 2-unit line gets 20 segments and 21 points.
        int linePlotCount = (int)(Vector3.Distance(from_pos, to_pos) * 10);
        _lineRenderer.positionCount = linePlotCount+1;
        for (var i=0; i<linePlotCount+1; i++){
            float progressRatio = ((float)i / (float)linePlotCount);
            Vector3 tmp = Vector3.Lerp(from_pos, to_pos, progressRatio);
            tmp.y += ((-bowHeight)*(progressRatio*progressRatio) + bowHeight * progressRatio);
            _lineRenderer.SetPosition(i,tmp);
        }
    }

    /// <summary>
    /// Releases both end effects and the pooled line; each is null-checked because SetRes or
    /// OnUpdate may not have created it.
    /// </summary>
    public override void End()
    {
        veffect_start?.End();
        veffect_end?.End();
        line_res?.Release();

        base.End();
    }
}

/// <summary>
/// 有起始端和結束端，需要有end function
/// </summary>
public class UI_CMD_VFX_PJT : UI_CMD_VFX
{
    public PJT_RES pjt_res;

    /// <summary>
    /// timer counts game time since SetTime. head_life_time is the flight time, while life_time
    /// also covers the release delay.
    /// </summary>
    protected float timer;
    protected bool is_end;

    public Action call_back;

    float head_life_time;

    public override void SetRes(string res)
    {
        base.SetRes(res);

        pjt_res = (PJT_RES)STG.self.pool.GetPoolItem(res);
        if (pjt_res == null)
        {
            tobedel = true;
            return;
        }
        // from_pos is already set here because SetData calls SetFromTo first, so the projectile
        // starts at its source.
        pjt_res.transform.position = from_pos;
        pjt_res.Reset();
    }

    public override void SetTime(float time)
    {
        base.SetTime(time);
        is_end = false;
        if (pjt_res != null && pjt_res.release_delay > 0)
        {
            // The object outlives impact by the release delay. Example: time 0.5 and release_delay
            // 0.3 put impact at 0.5 s and flag the object after 0.8 s.
            life_time += pjt_res.release_delay;
        }
        timer = 0;
        head_life_time = time;
    }

    /// <summary>
    /// Unlike the base class, a source is stored only as its position at this moment, so the launch
    /// point stays fixed. A target unit also fills tf_target and a snapshot of its position. The
    /// launch point's z is forced to 0.
    /// </summary>
    public override void SetFromTo(object target, object source)
    {
        if (target is STG_Unit)
        {
            this.target = (STG_Unit)target;
            this.tf_target = this.target.transform;
            this.to_pos = tf_target.position;
        }
        else
        if (target is Transform)
        {
            this.tf_target = (Transform)target;
            this.to_pos = tf_target.position;
        }
        else
        if (target is Vector3)
        {
            this.to_pos = (Vector3)target;
        }

        if (source is STG_Unit)
        {
            this.from_pos = (source as STG_Unit).transform.position;
        }
        else
        if (source is Transform)
        {
            this.from_pos = (source as Transform).position;
        }
        else
        if (source is Vector3)
        {
            this.from_pos = (Vector3)source;
        }
        this.from_pos.z = 0;
    }

    /// <summary>
    /// life_time決定了彈頭結束，存在和彈頭一樣，特效要有delay
    /// </summary>
    public override void OnUpdate()
    {
        // No pool item: SetData has cleared the tobedel that SetRes set, so it is set again here.
        if (pjt_res == null)
        {
            tobedel = true;
            return;
        }
        timer += STG.game_delta_time;
        if (timer > life_time)
        {
            tobedel = true;
        }

        Vector3 _to_pos = Vector3.right;
        if (target)
        {
            _to_pos = (Vector3)target.GetBodyCenter();
        }
        else if (tf_target)
        {
            _to_pos = tf_target.position;
        }
        else
        {
            _to_pos = this.to_pos;
        }

        // While flying, the projectile lerps from the launch point to the target's current
        // position, so it follows a moving target. Vector3.Lerp clamps the ratio, so a
        // head_life_time of 0 lands it on the first frame. is_end makes StartRelease run once.
        if (!is_end)
        {
            Vector3 cur_pos = Vector3.Lerp(from_pos, _to_pos, timer / head_life_time);
            pjt_res.transform.position = cur_pos;
            if (pjt_res.face_enemy)
            {
                pjt_res.transform.up = _to_pos - cur_pos;
            }
            if (timer > head_life_time)
            {
                StartRelease();
            }
        }
    }

    public override void End()
    {
        base.End();
        pjt_res?.Release();
        call_back = null;
    }

    /// <summary>
    /// Plays the hit effect and sound at the projectile's position, stops the flight through
    /// is_end, starts the pooled item's release, then runs call_back.
    /// </summary>
    public void StartRelease()
    {
        if (pjt_res.vfx_hit != "")
        {
            VEffect.CreateAtPos(pjt_res.vfx_hit, pjt_res.transform.position);
        }

        if (pjt_res.sfx_hit != "")
        {
            SFX.self.PlayAt(pjt_res.sfx_hit, pjt_res.transform.position);
        }

        is_end = true;
        pjt_res.StartRelease();
        if (call_back != null)
        {
            call_back();
        }
    }
}

/// <summary>
/// 黏著於單位的vefect
/// </summary>
public class UI_CMD_VFX_VEFFECT : UI_CMD_VFX
{
    public VEffect vef_res;

    public Vector3 screen_point;
    public Vector3 last_screen_point;

    public override void SetRes(string res)
    {
        base.SetRes(res);

        // SetData has already run SetFromTo, so a unit target gets the effect attached, and
        // otherwise it is placed at to_pos.
        if (target)
        {
            vef_res = VEffect.CreateAtUnit(res, target);
        }
        else
        {
            vef_res = VEffect.CreateAtPos(res, to_pos);
        }

        if (vef_res == null)
        {
            tobedel = true;
        }
    }

    public override void SetTime(float time)
    {
        base.SetTime(time);
        // A one-shot effect lives for its own duration and a looping one for the given time.
        // OnUpdate treats a life_time of -1 as endless.
        if (vef_res && !vef_res.loop_play)
        {//如果特效是單次，則時間由特效決定
            this.life_time = vef_res.time;
        }
        else
        {
            this.life_time = time;
        }
    }

    public override void SetFromTo(object target, object source)
    {
        if (target is STG_Unit)
        {
            this.target = (STG_Unit)target;
        }
        else
        if (target is Transform)
        {
            this.tf_target = (Transform)target;
            this.to_pos = tf_target.position;

            screen_point = Camera.main.WorldToScreenPoint(tf_target.position);
            last_screen_point = screen_point;
        }
        else
        if (target is Vector3)
        {
            this.to_pos = (Vector3)target;
        }

        if (source is STG_Unit)
        {
            this.source = (STG_Unit)source;
        }
        else
        if (source is Transform)
        {
            this.tf_source = (Transform)source;
        }
        else
        if (source is Vector3)
        {
            this.from_pos = (Vector3)source;
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        // An effect attached to a unit returns here, so the countdown below never runs for it.
        if (target)
        {
            return;
        }
        else
        if(tf_target)
        {
            // screen_point catches up with the target only once the target's screen position stays
            // the same for a frame. Example: if the target moves from (100,50) to (110,50), the
            // first frame records (110,50) but keeps the effect at (100,50), and the next still
            // frame moves it. The world z is then set 0.0001 below the target's.
            var _screen_point = Camera.main.WorldToScreenPoint(tf_target.position);
            if (last_screen_point == _screen_point)
            {
                screen_point = last_screen_point;
            } else
            {
                last_screen_point = _screen_point;
            }

            var _world_point = Camera.main.ScreenToWorldPoint(screen_point);
            _world_point.z = tf_target.position.z - (0.0001f);

            vef_res.transform.position = _world_point;
        }
        else
        {
            vef_res.transform.position = to_pos;
        }

        //確認生存
        if (life_time != -1) {
            life_time -= STG.game_delta_time;
            if (life_time <= 0)
            {
                tobedel = true;
            }
        }
    }

    public override void End()
    {
        base.End();
        // Only looping effects are ended here; a one-shot effect is left to finish on its own.
        if (vef_res && vef_res.loop_play)
        {
            vef_res?.End();
        }
    }
}
