/*
 * Drives a short-lived attack line. Launch resolves its endpoints from the weapon action and
 * spawns start, end and hit effects. It randomly hides the renderer according to probability,
 * renders the line, then passes damage on, either once or for each unit hit by a circle cast.
 * Update keeps the endpoints following moving transforms and ends the line once 0.3 seconds of
 * game time pass without a new Launch. End runs once and unsubscribes from attacker events, then
 * Release frees the effects, removes the id from the static registry and destroys the component,
 * either directly or after an end animation. Subclasses draw by overriding RenderLine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class LineBase : MonoBehaviour //LineBase本身没有渲染器
{
    public Line_RES res;
    [HideInInspector] public string id;
    [HideInInspector] public WeaponAction action;
    [HideInInspector] public bool trim_for_fixed_len;
    [HideInInspector] public float probability = 1f;
    [HideInInspector] public Vector2 offset;
    [HideInInspector] public bool circle_cast;
    [HideInInspector] public float cast_distance;
    [HideInInspector] public int jump_num;
    [HideInInspector] public float jump_range;
    [HideInInspector] public bool fixed_pos;
    [HideInInspector] public Transform tf_source;
    [HideInInspector] public Transform tf_target;
    
    protected RaycastHit2D[] cols = new RaycastHit2D[20];
    protected Vector3 from;//射线的开始
    protected Vector3 to;//射线的结束
    protected VEffect vfx_start_obj;
    protected VEffect vfx_end_obj;
    protected bool ending = false;
    protected float auto_death_timer;

    /// <summary>
    /// Static registry keyed by id; Release removes this line's entry whenever id is set.
    /// </summary>
    public static Dictionary<string, LineBase> line_asset_by_unit = new Dictionary<string, LineBase>();

    /// <summary>
    /// Set by InitAsLine and cleared at the end of Launch, so the attacker's backswing and death
    /// events are subscribed only on the first Launch after InitAsLine.
    /// </summary>
    bool new_line;
    public void InitAsLine()
    {
        new_line = true;
        //新线
        var ani = GetComponentInChildren<Animator>();
        if (ani)
        {
            ani.SetTrigger("show");
        }
    }

    public virtual void Launch()
    {//只取射线开始边缘，和结束边缘
        gameObject.SetActive(true);
        ending = false;
        from = action.from_pos;
        to = action.tar_pos;
        if (action.attacker != null)
        {
            // When a gun transform exists it overrides from_pos, and Update keeps following it
            // every frame.
            tf_source = action.gun_tf;
            if (tf_source != null)
            {
                from = tf_source.position;
            }

            if (new_line)
            {
                action.attacker.EVENT_BACKSWING += Event_BS;
                action.attacker.EVENT_Die += Event_DIE;
            } 
        }

        if (action.target != null)
        {
            to = action.target.GetBodyCenter() + offset;
        }

        // This only lengthens the line; e.g. from (0,0) to (3,0) with cast_distance 5 becomes
        // (5,0), while a longer line is kept as is.
        if (trim_for_fixed_len)
        {
            if ((from - to).magnitude < cast_distance)
            {
                to = from + (to - from).normalized * cast_distance;
            }
        }

        // Start and end effects are created only when none exist yet, so a relaunch reuses them,
        // while a hit effect spawns on every launch.
        if (res.vfx_start != "" && (UnityEngine.Object)vfx_start_obj == (UnityEngine.Object)null)
        {
            vfx_start_obj = VEffect.CreateAtPos(res.vfx_start, from);
        }

        if (res.vfx_end != "" && (UnityEngine.Object)vfx_end_obj == (UnityEngine.Object)null)
        {
            vfx_end_obj = VEffect.CreateAtPos(res.vfx_end, to);
        }

        if (res.vfx_hit != "")
        {
            VEffect.CreateAtPos(res.vfx_hit, to);
        }

        // Random.value lies in [0,1], so probability 1 always shows the renderer and 0.3 hides it
        // on about 70% of launches.
        if ( UnityEngine.Random.value > probability)
        {
            res.lr.enabled = false;
        }
        else
        {
            res.lr.enabled = true;
        }

        RenderLine();

        // Every Launch restarts the 0.3-second lifetime counted in Update.
        auto_death_timer = 0;

        new_line = false;

        // A circle cast sends damage to each unit it hits instead of to the single action target.
        if (circle_cast)
        {
            DoCircleCast();
        }
        else
        {
            action.sd.Next(action, action.attacker, action.target, from, to, action.base_damage);
        }
    }

    void Update()
    {//still in-game
        if (ending)
        {
            return;
        }
        // fixed_pos freezes the end point; otherwise a live target's body center takes precedence
        // over tf_target.
        if (!fixed_pos)
        {
            if (action.target != null)
            {
                to = action.target.GetBodyCenter() + offset;
            }
            else if (tf_target)
            {
                to = tf_target.position;
            }
           
        }
        if (tf_source != null)
        {
            from = tf_source.transform.position;
        }
        RenderLine();
        if (vfx_start_obj)
        {
            vfx_start_obj.transform.position = from;
        }
        if (vfx_end_obj)
        {
            vfx_end_obj.transform.position = to;
        }
        // Game delta time is used, so the lifetime follows the game clock rather than real time.
        auto_death_timer += STG.game_delta_time;
        if (auto_death_timer > 0.3f)
        {
            End();
        }
    }

    protected virtual void RenderLine()
    {
    }

    public void Event_BS()
    {//攻击后摇
        End();
    }

    public void Event_DIE(STG_Unit u)
    {
        End();
    }

    void End()
    {
        // The ending guard makes repeated calls from backswing, death and the timer harmless.
        if (ending)
        {
            return;
        }
        // Unity's overloaded equality makes this true once the component has been destroyed.
        if (this == null)
        {
            return;
        }
        ending = true;
        if (action.attacker)
        {
            action.attacker.EVENT_Die -= Event_DIE;
            action.attacker.EVENT_BACKSWING -= Event_BS;
        }
        if (action.target)
        {
            action.target.EVENT_Die -= Event_DIE;
        }

        // With an end animation the backswing trigger fires first, and Release waits end_ani_time.
        if (res.play_end_ani)
        {
            var ani = GetComponentInChildren<Animator>();
            ani?.SetTrigger("backswing");
            StartCoroutine(proc_PlayEndAni());
        }
        else
        {
            Release();
        }
    }

    IEnumerator proc_PlayEndAni()
    {
        yield return new WaitForSeconds(res.end_ani_time);
        Release();
    }

    public void Release()
    {
        Debug.Log($"line release{id}");
        res.Release();
        if (vfx_start_obj) { vfx_start_obj.Release();vfx_start_obj = null; }
        if (vfx_end_obj) { vfx_end_obj.Release();vfx_end_obj = null; }
        if (id != null)
        {
            line_asset_by_unit.Remove(id);
        }
        // Only this component is destroyed, not its GameObject.
        Destroy(this);
    }

    void DoCircleCast()
    {
        // With an attacker, the enemy faction is derived from the attacker's faction and the
        // weapon's target setting; without one, the setting is used directly.
        var enemy_fraction = Fraction.MONSTER;
        if (action.attacker != null)
        {
            enemy_fraction = ConstData.GetTargetFraction(action.attacker.fraction, action.sd.target);
        }
        else
        {
            enemy_fraction = action.sd.target;
        }
        var mask = ConstData.GetLayerMask(enemy_fraction);
        const float round_sizse = 0.2f;
        // A circle of radius 0.2 sweeps from the start along the full line length; at most 20 hits
        // fit in cols.
        var cast_count = Physics2D.CircleCastNonAlloc(from, round_sizse, to - from, cols, (to - from).magnitude, mask);
        for (var i = 0; i < cast_count; i++)
        {
            var col = cols[i];
            var u = col.collider.GetComponent<STG_Unit>();
            // Colliders without a unit, and the attacker itself, are skipped.
            if (u == null || u == action.attacker)
            {
                continue;
            }
            action.sd.Next(action, action.attacker, u, u.GetBodyCenter(), u.GetBodyCenter(), action.base_damage);
        }
    }
}
