/*
 * Base movement component for a unit: holds the moving state, velocity fields, destination and an
 * active flag, and offers virtual MoveTo, WarpTo, Stop, Repel and RushTo for subclasses. Only the
 * rush is carried out here. A coroutine moves the transform in a straight line over a time derived
 * from distance and speed, hits each targetable unit it overlaps once, then hands off to WarpTo.
 * OnGameUpdate sets depth from height on every call, even for dead or inactive units.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Unit_Move : MonoBehaviour
{
    public bool active = true;
    public bool is_collider = true;
    public STG_Unit unit;
    public bool moving;
    public float low_velo_cd;

    public Vector2 actual_velo;
    public float actual_velo_m;
    public bool ignore_target;
    protected Vector2 last_pos;

    public Vector2 destination;

    protected float last_speed=-1f;

    /// <summary>
    /// Units already hit during the current rush; cleared when a rush starts, so each is hit once
    /// per rush.
    /// </summary>
    protected Dictionary<STG_Unit, bool> dic_dam = new Dictionary<STG_Unit, bool>();



    public System.Action EVENT_STOP;
    public virtual void Init(STG_Unit unit_)
    {
        unit = unit_;
        ignore_target = unit_.sd.main.GetAsBool("ignore_target",false);
    }

    public virtual void ClearUp()
    {
    }

    public virtual void SetCollider(bool is_on)
    {
        is_collider =is_on;
    }

    protected virtual void Sort()
    {
        Vector3 pos = transform.position;
        // Depth follows height: y 10 gives z -0.9 and y -10 gives z -1.1, so lower units get a
        // smaller z.
        pos.z = pos.y * 0.01f -1;
        transform.position = pos;
    }

    public virtual void DisableMove()
    {
        active = false;
    }

    public virtual void EnableMove()
    {
        active = true;

    }

    public virtual void OnGameUpdate()
    {

        Sort();
        if (unit.dead)
        {
            return;
        }
        if (!active)
        {
            return;
        }

    }

    public virtual void MoveTo(Vector2 target_position)
    {
        moving = true;
        low_velo_cd = 0;
        destination = target_position;
        // The move sound plays only when sd.main has a move_sound entry.
        if (unit.sd.main.Has("move_sound"))
        {
            SFX.self.PlayAt(unit.sd.main.GetAsString("move_sound", ""), unit.transform.position);
        }
    }

    public virtual void WarpTo(Vector3 target_position)
    {
        // The base warp only records the destination and raises EVENT_WARP; MOVE_BD also sets the
        // position.
        destination = target_position;
        unit.EVENT_WARP?.Invoke(target_position);
    }

    public virtual void Repel(Vector3 target_position)
    {
    }

    public virtual void Stop()
    {
        // EVENT_STOP fires before moving is cleared, so listeners still see moving as true.
        EVENT_STOP?.Invoke();
        moving = false;
        low_velo_cd = 0;
    }

    public virtual void RushTo(Vector3 target_pos, float rush_speed, Fraction target_fraction, float aoe_size, System.Action<STG_Unit> cal_back_hit)
    {
        StartCoroutine(proc_RUSH(target_pos, rush_speed, target_fraction,aoe_size, cal_back_hit));
    }

    protected Collider2D[] cols = new Collider2D[40];
    protected virtual IEnumerator proc_RUSH(Vector3 target_pos, float rush_speed, Fraction target_fraction, float aoe_size, System.Action<STG_Unit> cal_back_hit)
    {
        dic_dam.Clear();
        // Normal movement is off during the rush and is switched back on just before the final
        // WarpTo.
        active = false;
        // Duration is distance over speed: 6 units at speed 3 take 2 seconds. A zero distance
        // skips the loop and warps at once.
        float expected_time = ( this.transform.position - target_pos).magnitude/rush_speed;
        Vector3 pos_start = this.transform.position;
        float used_time = 0;
        while (used_time < expected_time)
        {
            if (!STG.self.paused)
            {
                // Progress advances only while the game is not paused, but overlaps are still
                // checked every frame.
                used_time += STG.game_delta_time;
            }
            float t = used_time / expected_time;
            this.transform.position = Vector3.Lerp(pos_start,target_pos,t);
            Trigger(target_fraction, aoe_size, cal_back_hit);
            yield return null;
        }
        active = true;
        WarpTo(target_pos);
    }

    public virtual void Trigger(Fraction target_fraction, float aoe_size, System.Action<STG_Unit> cal_back_hit)
    {
        // The 40-slot buffer is reused, so at most 40 colliders are seen per call; slots are
        // cleared first.
        int mask = ConstData.GetLayerMask(target_fraction);
        for (int i = 0; i < cols.Length; i++)
        {
            cols[i] = null;
        }
        int layer_count;
        {
            layer_count =
                Physics2D.OverlapCircleNonAlloc(transform.position, aoe_size, cols, mask);
            for (int i = 0; i < layer_count; i++)
            {
                if (cols[i] != null)
                {
                    var att_unit = cols[i].GetComponent<STG_Unit>();
                    if (att_unit == null)
                    {
                        continue;
                    }
                    if (att_unit == unit)
                    {
                        continue;
                    }
                    if (!att_unit.targetable)
                    {
                        continue;
                    }
                    if (dic_dam.ContainsKey(att_unit))
                    {
                        continue;
                    }
                    dic_dam.Add(att_unit, true);
                    cal_back_hit?.Invoke(att_unit);

                }
            }
        }
    }
}
