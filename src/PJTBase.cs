/*
 * Shared projectile lifecycle: the spawner fills the public fields and calls Launch, subclasses
 * move the object in Update and call Hit, and StartRelease hands it back to res, after
 * release_delay seconds if that is nonzero. state gates the flow: NOT_FIRED until the end of the
 * launch frame, FIRED in flight, and INVALID once release starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PJTBase : MonoBehaviour
{
    public PJT_RES  res;
    [HideInInspector] public PJT_STATE state = PJT_STATE.NOT_FIRED;
    [HideInInspector] public bool debug = false;
    [HideInInspector] public SD_Weapon  weapon;
    [HideInInspector] public WeaponData wp_data;
    [HideInInspector] public WeaponAction wp_action;
    public Action<STG_Unit, Vector3> call_back;
    public Action<Vector3> EVENT_RELEASE;
    [HideInInspector] public Fraction fraction;
    [HideInInspector] public STG_Unit unit_attacker;
    [HideInInspector] public STG_Unit unit_target;
    [HideInInspector] public Transform  tf_attacker;
    [HideInInspector] public Transform  tf_target;
    [HideInInspector] public Vector3    from_pos;
    [HideInInspector] public Vector3    to_pos;
    [HideInInspector] public float      move_speed;
    /// <summary>
    /// Target point from the last frame; Launch seeds it, so a new flight or a relaunch at another
    /// target is not read as a jump.
    /// </summary>
    protected Vector3 last_target_pos;

    public const float MAX_WARP_DISTANCE = 5.0f;

    public virtual void Start()
    {
        gameObject.SetActive(true);
        state   = PJT_STATE.NOT_FIRED;
    }

    public virtual void Launch()
    {
        if (unit_target != null)
            last_target_pos = unit_target.GetBodyCenter();
        else if (tf_target != null)
            last_target_pos = tf_target.position;
        else
            last_target_pos = to_pos;
        // The subclasses' movement and collision checks require FIRED, so nothing happens during
        // the launch frame.
        StartCoroutine(proc_Reset());

        res.Reset();
    }

    public virtual void SetAsPO(ParsableObject parseObj)
    {
    }

    IEnumerator proc_Reset()
    {
        yield return new WaitForEndOfFrame();
        state   = PJT_STATE.FIRED;
    }

    protected virtual void Update()
    {
        if (STG.self.paused)
            return;

        if (state == PJT_STATE.FIRED)
        {
            var last_pos    = last_target_pos;

            if (unit_target != null)
                last_target_pos = unit_target.GetBodyCenter();
            else if (tf_target != null)
                last_target_pos = tf_target.position;
            else
                last_target_pos = to_pos;
            // A target point moving from (0,0) to (6,0) in one frame exceeds 5, so the projectile
            // is released instead of chasing the new spot.
            if (Vector3.Distance(last_pos, last_target_pos) > MAX_WARP_DISTANCE)
            {
                StartRelease();
            }
        }
    }

    public virtual void Hit(STG_Unit bto)
    {
        if (res.vfx_hit != "")
            VEffect.CreateAtPos(res.vfx_hit, transform.position);
        if (res.sfx_hit != "")
            SFX.self.PlayAt(res.sfx_hit, transform.position);
        // Debug shots show effects but raise neither the attacker event nor the callback.
        if (debug)
            return;
        if (unit_attacker)
            unit_attacker.EVENT_PJT_HIT?.Invoke(transform.position);
        call_back?.Invoke(bto, transform.position);
    }

    public virtual void StartRelease()
    {
        // Set before anything else, so Update and the hit checks ignore the projectile while it
        // waits.
        state   = PJT_STATE.INVALID;
        EVENT_RELEASE?.Invoke(transform.position);
        res.StartRelease();
        if (res.release_delay != 0)
        {
            StartCoroutine(proc_Release());
        }
        else
        {
            // Destroy removes only this component, at the end of the frame, so res.Release below
            // still runs.
            Destroy(this);
            res.Release();
        }
    }

    IEnumerator proc_Release()
    {
        yield return new WaitForSeconds(res.release_delay);
        Destroy(this);
        res.Release();
    }
}
