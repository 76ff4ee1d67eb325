/*
 * Animates a three-point Bezier tail that strikes toward a unit's battle target. CurvePointData
 * holds one point's local position and two handles. SpikeState holds a set of these points plus an
 * arrow angle. On each attack event, the tail shows, builds an attack shape aimed at the target,
 * and eases toward it. It then eases back to the idle shape and hides again. The arrow turns to
 * follow the first point's handle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CurvePointData
{
    public Vector3 pos;
    public Vector3 hA;
    public Vector3 hB;
    /// <summary>
    /// Captures a live BezierPoint: local position plus both handles.
    /// </summary>
    public void Record (BezierPoint bp) {
        pos = bp.transform.localPosition;
        hA = bp.handle1;
        hB = bp.handle2;
    }
    public void CopyFrom (CurvePointData other) {
        pos = other.pos;
        hA = other.hA;
        hB = other.hB;
    }
}

[CreateAssetMenu]
public class SpikeState : ScriptableObject
{
    public CurvePointData[] points;
    public float arrow_rot;
}

public class Unit_SpikeTail : UnitAddon
{
    public SpriteRenderer arrow;
    public BezierCurve bc;
    public SpikeState state_idle;
    public SpikeState state_attack;
    public UnitAni ani;
    BezierPoint bp0;
    BezierPoint bp1;
    BezierPoint bp2;
    
    Vector3 p0, p1, p2;
    Vector3 pExt0, pExt1;
    public override void Init (STG_Unit unit_) {
        base.Init(unit_);
        bp0 = bc.points[0];
        bp1 = bc.points[1];
        bp2 = bc.points[2];

        // The attack state is always built at runtime, replacing any assigned asset; its three
        // entries are filled in later by BuildAttackState.
        state_attack = ScriptableObject.CreateInstance<SpikeState>();
        state_attack.points = new CurvePointData[3];
        for (int i = 0; i < 3; i++)
        {
            state_attack.points[i] = new CurvePointData();
        }

        ani = GetComponent<UnitAni>();

        unit.EVENT_ATTACK += OnAttack;

        // Factor 1 snaps the curve straight to the idle shape before it is first hidden.
        LerpToState(state_idle, 1);
        arrow.gameObject.SetActive(false);
        bc.gameObject.SetActive(false);
    }

    public IEnumerator DoAttack () {
        arrow.gameObject.SetActive(true);
        bc.gameObject.SetActive(true);
        // The target is read now, then read again after a short wait if it still exists, so the
        // strike aims at where it has moved.
        var target = unit.unit_ai.battle_target;
        Vector3 aiming_pos = target.GetBodyCenter();

        if (ani.focus_dir > 0.5f)
        {
            arrow.flipX = true;
        }
        else
        {
            arrow.flipX = false;
        }

        yield return new WaitForSeconds(0.1f);
        if(target)
        {
            aiming_pos = target.GetBodyCenter(); 
        }
        BuildAttackState(aiming_pos);


        float time = 0;
        // Each frame moves 35% of the remaining way to the attack shape, so the approach slows as
        // it nears and depends on frame rate.
        while (time <= 0.25f)
        {
            time += STG.game_delta_time;
            LerpToState(state_attack, 0.35f);
            yield return null;
        }

        yield return new WaitForSeconds(0.1f);
        
        time = 0;
        while (time <= 0.5f)
        {
            time += STG.game_delta_time;
            LerpToState(state_idle, 0.15f);
            yield return null;
        }

        arrow.gameObject.SetActive(false);
        bc.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds the attack curve relative to the curve's position, from the target tip p0 to the idle
    /// base p2. Example: p0=(-10,0) and p2=(0,0) give a perpendicular of (0,-10), flipped to
    /// (0,10). The midpoint at 70% is (-3,0), so p1 is (-3,2), raised by 20% of the span.
    /// </summary>
    void BuildAttackState (Vector3 target_pos) {
        p0 = target_pos - bc.transform.position;
        p2 = state_idle.points[2].pos;
        Vector3 p_mid = Vector3.Lerp(p0, p2, 0.7f);
        Vector3 pen_vec = GetPen(p2-p0);
        if(pen_vec.y < 0) { pen_vec *= -1;}
        p1 = p_mid + pen_vec.normalized * (p2-p0).magnitude * 0.2f;

        var front = p2-p1;
        var pen_vec2 = GetPen(front);
        // Points the second perpendicular to the side p1 lies on relative to p0.
        if(Vector3.Dot(pen_vec2, ((p1-p0))) < 0) { pen_vec2 *= -1;}
        pExt1 = Vector3.Lerp(p1, p2, 0.5f) + (pen_vec2.normalized) * (p1 - p2).magnitude * 0.5f;
        // pExt0 sits opposite pExt1 across p1, so p1's two handles are collinear and the curve
        // bends smoothly through it.
        pExt0 = p1 - (pExt1 - p1).normalized * (p1 - p0).magnitude * 0.5f;

        state_attack.points[0].pos = p0;
        state_attack.points[0].hB = pExt0 - p0;

        state_attack.points[1].pos = p1;
        state_attack.points[1].hA = pExt0 - p1;
        state_attack.points[1].hB = pExt1 - p1;

        state_attack.points[2].pos = p2 - p2;
        state_attack.points[2].hA = pExt1 - p2;
    }

    /// <summary>
    /// Turns the vector 90° clockwise in the XY plane and drops Z.
    /// </summary>
    Vector3 GetPen (Vector3 p) {
        return new Vector3(p.y, -p.x);
    }

    /// <summary>
    /// Draws the construction lines in world space by adding the curve's position back in.
    /// </summary>
    void OnDrawGizmos () {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(p0 + bc.transform.position, p1 + bc.transform.position);
        Gizmos.DrawLine(p1 + bc.transform.position, p2 + bc.transform.position);
        
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(pExt0 + bc.transform.position, pExt1 + bc.transform.position);
    }

    /// <summary>
    /// Moves each point a fraction p of the way to the target shape. It then turns the arrow's up
    /// axis toward the negated first handle: (1,0) gives -90° about Z.
    /// </summary>
    public void LerpToState (SpikeState tar_state, float p) {
        LerpBP(bp0, tar_state.points[0], p);
        LerpBP(bp1, tar_state.points[1], p);
        LerpBP(bp2, tar_state.points[2], p);

        var vc_00 = -bp0.handle1;
        var vc_rot = Vector3.SignedAngle(vc_00, Vector3.up, Vector3.forward);
        vc_rot *= -1f;
        var tar_rot = Quaternion.Euler(0, 0, vc_rot);
        arrow.transform.localRotation = Quaternion.Lerp(arrow.transform.localRotation, tar_rot, p);
    }

    void LerpBP (BezierPoint bp, CurvePointData target, float p) {
        bp.localPosition = Vector3.Lerp(bp.localPosition, target.pos, p);
        bp.handle1 = Vector3.Lerp(bp.handle1, target.hA, p);
        bp.handle2 = Vector3.Lerp(bp.handle2, target.hB, p);        
        
    }

    public void OnAttack () {
        // Skips dead units, units without a target, and inactive objects, which can't start a
        // coroutine.
        if(unit == null || unit.dead) { return; }
        if(unit.unit_ai.battle_target == null) { return; }

        if(gameObject.activeInHierarchy)
        {
            StartCoroutine(DoAttack());
        }
    }
}
