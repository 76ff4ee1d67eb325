/*
 * Drives a unit's Animator from game state. FirstInit records which named parameters the
 * controller declares, and afterwards a parameter is written only when both its inspector use_
 * flag and its has_ flag are set. BindUnit ties the object to a unit and subscribes the attack
 * events, and Update then pushes movement, speed multipliers, battle readiness, facing and powered
 * state each frame. Release removes the subscriptions, resets death flags and the animator, and
 * hides the object; ReInit shows it again with facing reset. PlayDieAnimation sets the death state
 * and calls back after the configured death time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnitAni : PoolItem
{
    /// <summary>
    /// Written to focus_dir on ReInit; in the 0..1 facing scale from UpdateFacing, 0.5 faces
    /// straight down.
    /// </summary>
    [Header("默认")]
    public float facing_dir_atk_default = 0.5f;

    [Header("自定id, 用于同系列单位")]
    public int custom_id = 0;

    [Header("攻击前摇(会被表覆盖!)")]
    public float atk_charge_time = 0.3f;

    [Header("攻击后摇(会被表覆盖!)")]
    public float atk_back_swing_time = 0.2f;

    [Header("死亡动画时间, 多久后单位删除 ")]
    public float death_ani_time = 0.5f;

    [Header("死亡特效延迟, 延迟多久播放vfx(会被表覆盖!)")]
    public float death_fx_time = 0;

    [Header("激活持续时间")]
    public float activate_time = 0f;

    [Header("特殊死亡动画时间")]
    public float death_ani_alt_time = 0f;
    /// <summary>
    /// When set and the unit is activating, UpdateFacing writes activate_dir to both facing
    /// parameters instead of computing them.
    /// </summary>
    public bool use_fixed_dir_when_activate = false;


    public float activate_dir = 0.7f;

    [HideInInspector]
    public UnitRes res;


    [HideInInspector]
    public Animator animator;

    [HideInInspector]
    public STG_Unit unit;

    [Space]
    public bool use_move;
    public bool use_prepare;
    public bool use_attack;
    public bool use_facing;
    public bool use_facing_atk;
    public bool use_die;
    public bool use_die_alt;

    public bool use_powered;
    public bool use_custom_id;
    public bool use_producing;
    public bool use_speeds;
    public bool use_gun_index;
    public bool use_backswing;
    public bool use_activate;

    /// <summary>
    /// Animator parameter names; each is looked up once in FirstInit and the result is cached in
    /// the matching has_ flag.
    /// </summary>
    string STR_move = "walking";
    string STR_prepare = "prepare";
    string STR_attack = "attack";
    string STR_trigger = "trigger";
    string STR_facing = "facing";
    string STR_facing_atk = "facing_atk";
    string STR_die = "die";


    string STR_die_alt = "die_alt";

    string STR_powered = "powered";
    string STR_custom_id = "custom_id";
    string STR_producing = "producing";
    string STR_show = "show";

    string STR_move_speed = "move_speed";
    string STR_attack_speed = "attack_speed";
    string STR_general_speed = "general_speed";
    string STR_gun_index = "gun_index";

    string STR_backswing = "backswing";

    string STR_activate = "activate";

    /// <summary>
    /// True when the controller declares the parameter. All of them stay false when no Animator is
    /// found, so every guarded write is skipped.
    /// </summary>
    bool has_move;
    bool has_prepare;
    bool has_attack;
    bool has_trigger;
    bool has_facing;
    bool has_facing_atk;
    bool has_die;
    bool has_die_alt;

    bool has_powered;
    bool has_custom_id;

    bool has_producing;

    bool has_show;


    bool has_move_speed;
    bool has_attack_speed;
    bool has_general_speed;
    bool has_gun_index;

    bool has_backswing;

    bool has_activate;

    /// <summary>
    /// Set in BindUnit; movement and velocity-based facing read unit.move only when this is true.
    /// </summary>
    bool has_addon_move;


    /// <summary>
    /// Last values sent to the animator, so a parameter is rewritten only on change; -1 forces the
    /// next facing write.
    /// </summary>
    bool last_moving;
    [HideInInspector]
    public float focus_dir;
    float last_focus_dir;
    [HideInInspector]
    public float focus_dir_atk;
    float last_focus_dir_atk;



    public override void FirstInit()
    {
        base.FirstInit();
        // Inactive children are searched too; without an Animator the method returns and every
        // has_ flag stays false.
        animator = GetComponentInChildren<Animator>(true);
        if (animator == null)
        {
            return;
        }
        // Parameter values survive SetActive(false); Release calls Rebind when a reset is wanted.
        animator.keepAnimatorControllerStateOnDisable = true;
        if (STG_Debug.use_ani_culling)
        {
            animator.cullingMode = AnimatorCullingMode.CullCompletely;
        }
        animator.enabled = !STG_Debug.set_ani_off;
        has_move = hasParameter(STR_move);
        has_prepare = hasParameter(STR_prepare);
        has_attack = hasParameter(STR_attack);
        has_trigger = hasParameter(STR_trigger);

        has_facing = hasParameter(STR_facing);
        has_facing_atk = hasParameter(STR_facing_atk);
        has_die = hasParameter(STR_die);
        has_die_alt = hasParameter(STR_die_alt);

        has_powered = hasParameter(STR_powered);
        has_custom_id = hasParameter(STR_custom_id);


        has_producing = hasParameter(STR_producing);
        has_show = hasParameter(STR_show);

        has_move_speed = hasParameter(STR_move_speed);
        has_attack_speed = hasParameter(STR_attack_speed);
        has_general_speed = hasParameter(STR_general_speed);
        has_gun_index = hasParameter(STR_gun_index);

        has_backswing = hasParameter(STR_backswing);

        has_activate = hasParameter(STR_activate);
    }

    public override void ReInit()
    {
        base.ReInit();
        this.gameObject.SetActive(true);
        last_moving = false;
        focus_dir = facing_dir_atk_default;
        // -1 is outside the 0..1 facing range, so the first UpdateFacing always writes the facing
        // parameter.
        last_focus_dir = -1;
    }

    public void DoShow()
    {
        if (has_show)
        {
            animator.SetTrigger(STR_show);
        }
    }

    public void DoActivate()
    {
        // The activate trigger is preferred; without it this falls back to the show trigger.
        if (use_activate && has_activate)
        {
            animator.SetTrigger(STR_activate);
            return;
        }
        if (has_show)
        {
            animator.SetTrigger(STR_show);
        }
    }

    public void BindUnit(STG_Unit _unit)
    {
        unit = _unit;
        if (use_attack)
        {
            // These handlers are removed in Release under the same use_attack check.
            unit.EVENT_ATTACK += OnAttack;
            unit.EVENT_ATK_END += OnAttackEnd;
            unit.EVENT_TRIGGER += OnTrigger;
            unit.EVENT_BACKSWING += OnBackSwing;
        }
        if (use_custom_id && has_custom_id)
        {
            animator.SetInteger(STR_custom_id, custom_id);
        }
        has_addon_move = unit.move != null;
    }

    public override void Release()
    {
        base.Release();
        // Death bools are cleared so a reused instance does not keep its death state.
        if (has_die)
        {
            animator.SetBool(STR_die, false);
        }
        if (has_die_alt)
        {
            animator.SetBool(STR_die_alt, false);
        }
        if (use_attack)
        {
            if (unit != null)
            {
                unit.EVENT_ATTACK -= OnAttack;
                unit.EVENT_ATK_END -= OnAttackEnd;
                unit.EVENT_TRIGGER -= OnTrigger;
                unit.EVENT_BACKSWING -= OnBackSwing;
            }
        }
        // The object is moved under STG.self's transform, Rebind resets the animator, and the
        // object stays hidden until ReInit.
        this.transform.SetParent(STG.self.transform);
        animator?.Rebind();
        this.gameObject.SetActive(false);
    }

    public void Update()
    {
        // !unit also catches a destroyed Unity object. Dead units get no parameter updates, so the
        // death state set earlier is left as is.
        if (!unit)
        {
            return;
        }
        if (unit.dead)
        {
            return;
        }
        UpdateMoving();
        if (use_speeds)
        {
            if (has_move_speed)
            {
                animator.SetFloat(STR_move_speed, unit.unit_data.move_speed.value);
            }
            if (has_attack_speed)
            {
                animator.SetFloat(STR_attack_speed, unit.unit_data.atk_speed_mul.value);
            }
            if (has_general_speed)
            {
                animator.SetFloat(STR_general_speed, unit.unit_data.general_speed_mul.value);
            }
        }
        if (use_attack && has_prepare)
        {
            // prepare mirrors unit_ai.in_battle only when the unit has an AI with a reloader;
            // otherwise the parameter is left untouched.
            bool in_battle = true;
            if (unit.unit_ai == null)
            {
                in_battle = false;
            }
            if (in_battle && unit.unit_ai.reloader == null)
            {
                in_battle = false;
            }
            if (in_battle)
            {
                animator.SetBool(STR_prepare, unit.unit_ai.in_battle);
            }
        }
        if (use_facing || use_facing_atk)
        {
            UpdateFacing();
        }

        if( use_powered && has_powered)
        {
            // Both unit types set powered to true; Update only ever sets it to true.
            if(unit.sd.unit_type == UNIT_TYPE.BD)
            {
                animator.SetBool(STR_powered, true);
            }
            if (unit.sd.unit_type == UNIT_TYPE.GUARD)
            {
                animator.SetBool(STR_powered, true);

            }
        }
    }

    void UpdateMoving()
    {
        if (use_move && has_move)
        {
            if (has_addon_move)
            {
                // The walking bool is written only when unit.move.moving changes.
                if (last_moving != unit.move.moving)
                {
                    last_moving = unit.move.moving;
                    animator.SetBool(STR_move, last_moving);
                }
            }
        }
    }

    void UpdateFacing()
    {
        // Both stored facings are reset to -1, so normal facing is written again on the first
        // frame after activation.
        if(use_fixed_dir_when_activate)
        {
            if(unit.activating)
            {
                animator.SetFloat(STR_facing, activate_dir);
                animator.SetFloat(STR_facing_atk , activate_dir);
                last_focus_dir = -1;
                last_focus_dir_atk = -1;
                return;
            }
        }
        if (has_addon_move)
        {
            // Facing follows velocity only above a speed of 0.3; slower or stopped units keep
            // their last focus_dir.
            if (unit.move.moving && unit.move.actual_velo_m > 0.3)
            {
                Vector2 inv = -unit.move.actual_velo;
                // This maps direction to 0..1 clockwise from up. Velocity (0,1) gives inv (0,-1)
                // and angle 180, so 0. Velocity (1,0) gives inv (-1,0) and angle 90, so
                // (-90+180)/360 = 0.25. Downward gives 0.5 and leftward 0.75.
                focus_dir = -Vector2.SignedAngle(Vector2.up, inv) + 180;
                focus_dir /= 360;
            }
        }
        if (last_focus_dir != focus_dir)
        {
            last_focus_dir = focus_dir;
            if (has_facing && use_facing)
            {
                animator.SetFloat(STR_facing, focus_dir);
            }
        }
        if (unit.unit_ai != null)
        {
            // Attack facing uses the same scale toward the AI's attack focus, with inv running
            // from the focus to this object like the negated velocity above. With no focus or no
            // AI it copies the movement facing.
            Vector3? focus = unit.unit_ai.GetFocus_Atk();
            if (focus.HasValue)
            {
                Vector2 inv = transform.position - focus.Value;
                focus_dir_atk = -Vector2.SignedAngle(Vector2.up, inv) + 180;
                focus_dir_atk /= 360;

            }
            else
            {
                focus_dir_atk = focus_dir;
            }
        }
        else
        {
            focus_dir_atk = focus_dir;
        }
        if (last_focus_dir_atk != focus_dir_atk)
        {
            last_focus_dir_atk = focus_dir_atk;
            if (has_facing_atk && use_facing_atk)
            {
                animator.SetFloat(STR_facing_atk, focus_dir_atk);
            }
        }
    }

    public void OnAttack()
    {
        if (has_attack)
        {
            animator.SetTrigger(STR_attack);
        }
    }

    public void OnAttackEnd()
    {
    }

    public void OnTrigger()
    {
        if (has_trigger)
        {
            animator.SetTrigger(STR_trigger);
        }
    }

    public void OnBackSwing()
    {
        if (has_backswing)
        {
            animator.SetTrigger(STR_backswing);
        }
    }

    public void SetProducing(bool value)
    {
        if (use_producing)
        {
            if (has_producing)
            {
                animator.SetBool(STR_producing, value);
            }
        }
    }

    public void SetSpTrigger(string str)
    {
        // Fires any named trigger without checking the controller declares it.
        animator.SetTrigger(str);
    }

    public void SetGunPoint(int value)
    {
        if (use_gun_index)
        {
            if (has_gun_index)
            {
                animator.SetInteger(STR_gun_index, value);
            }
        }
    }

    public void PlayDieAnimation(bool alt=false, Action callback = null)
    {
        // Walking is cleared before the death bool is set, whichever variant plays.
        if (has_move)
        {
            animator.SetBool(STR_move, false);
        }
        if (alt)
        {
            if (use_die_alt)
            {
                if (has_die_alt)
                {
                    animator.SetBool(STR_die_alt, true);
                }
            }
        }
        else
        {
            if (use_die)
            {
                if (has_die)
                {
                    animator.SetBool(STR_die, true);
                }
            }
        }
        // StartCoroutine needs an active object, so an inactive one runs the callback at once
        // without waiting.
        if (this.gameObject.activeInHierarchy)
        {
            StartCoroutine(proc_Die(alt,callback));
        }
        else
        {
            callback?.Invoke();
        }
    }

    IEnumerator proc_Die(bool alt = false, Action callback=null)
    {
        // With a time of zero or less there is no wait, so the callback runs inside the
        // StartCoroutine call.
        float expected_time = alt? death_ani_alt_time: death_ani_time;
        if (expected_time>0)
        {
            yield return new WaitForSeconds(expected_time);
        }
        callback?.Invoke();
    }


    public bool hasParameter(string name)
    {
        // Linear scan of the controller's parameters; used from FirstInit, where the results are
        // cached.
        foreach (var param in animator.parameters)
        {
            if (param.name == name)
            {
                return true;
            }
        }
        return false;
    }

    public void AdjustScale(float scale)
    {
        // The x scale of res is the uniform base: res x scale 2 with scale 1.5 gives (3,3,3).
        this.transform.localScale = Vector3.one * res.transform.localScale.x*scale;
    }
}
