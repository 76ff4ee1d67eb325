/*
 * Makes a unit circle a fixed point, such as its AI guard position, together with other units
 * assigned to the same point. A static table lists the units for each point, and UpdateOffsetAngle
 * spaces them evenly around it. Each OnGameUpdate runs MOVE_FLOAT's flight step and moves the
 * anchor if the guard position has changed. OnSurroundUpdate then chooses the next destination;
 * orbiting pauses while the AI has a battle target and resumes one second after it clears.
 */
using System.Collections.Generic;
using UnityEngine;

public class MOVE_SURROUND_POS : MOVE_FLOAT {
    /// <summary>
    /// Keys always have z 0, because SetSurroundPos flattens positions before using them. The same
    /// x and y therefore map to one list.
    /// </summary>
    private static Dictionary<Vector3, List<STG_Unit>> dic_surround_pos = new Dictionary<Vector3, List<STG_Unit>>();

    public STG_Unit battle_target;
    public STG_Unit self_unit;
    protected Vector2 surround_pos;
    protected Vector2 last_surround_pos;
    protected float radius = 1.5f;

    /// <summary> 角度 </summary>
    protected float angle;
    /// <summary> 一周需要的秒数 </summary>
    protected float cycle;
    /// <summary> 角度 </summary>
    public float offset_angle;
    /// <summary> 单位追随需要等待提挡那时间 </summary>
    protected readonly float wait_follow_time = 1.5f;

    protected float timer;
    /// <summary> 单位停止攻击需要等待提挡那时间 </summary>
    protected float target_timer;
    public override void Init(STG_Unit unit_) {
        base.Init(unit_);
        self_unit = unit_;
        radius = unit_.sd.main.GetAsFloat("radius", 1.5f);
        stop_distance = 0.5f;
        cycle = max_speed <= 0 ? -1 : (2 * Mathf.PI * radius / max_speed);
        if (unit_.unit_ai != null) {
            SetSurroundPos(unit_.unit_ai.guard_pos);
        } else {
            SetSurroundPos(unit_.transform.position);
        }
        // Starting last_surround_pos at the anchor lets the unit orbit immediately, with no follow
        // delay.
        last_surround_pos = surround_pos;
        // Taking the dying unit out of its ring keeps the remaining units evenly respaced.
        unit.EVENT_Die += OnUnitDie;
    }

    public override void OnGameUpdate() {
        base.OnGameUpdate();
        if (unit.dead)
            return;
        if (!active)
            return;
        if (unit.unit_ai != null && (Vector2)unit.unit_ai.guard_pos != surround_pos) {
            SetSurroundPos(unit.unit_ai.guard_pos);
        }
        OnSurroundUpdate();
    }

    /// <summary>
    /// Moves this unit from its old anchor's ring to the new anchor's ring, adding it only once,
    /// then respaces the new ring.
    /// </summary>
    public virtual void SetSurroundPos(Vector3 surroundPos) {
        surroundPos = (Vector2)surroundPos;
        if (dic_surround_pos.ContainsKey(surround_pos)) {
            dic_surround_pos[surround_pos].Remove(self_unit);
        }
        surround_pos = surroundPos;
        if (!dic_surround_pos.ContainsKey(surroundPos)) {
            List<STG_Unit> list = new List<STG_Unit>();
            dic_surround_pos.Add(surroundPos, list);
        }
        var l = dic_surround_pos[surroundPos];
        if (!l.Contains(self_unit)) {
            l.Add(self_unit);
        }

        UpdateOffsetAngle(surroundPos);
    }

    public void OnUnitDie(STG_Unit u) {
        if(u){
            if (dic_surround_pos.ContainsKey(surround_pos)) {
                dic_surround_pos[surround_pos].Remove(u);
                UpdateOffsetAngle(surround_pos);
            }
        }
    }

    /// <summary>
    /// Gives unit i of len the offset i / len of a full turn, so three units get 0, 1/3 and 2/3.
    /// </summary>
    public static void UpdateOffsetAngle(Vector3 pos) {
        int len = dic_surround_pos[pos].Count;
        for (int i = 0; i < len; i++) {
            var u = dic_surround_pos[pos][i];
            var m = u.move as MOVE_SURROUND_POS;
            m.offset_angle = 1f * i / len;
        }
    }

    public void OnSurroundUpdate() {
        if (!active)
            return;

        if (ignore_target || self_unit.unit_ai == null || self_unit.unit_ai.battle_target == null) {
            // Anchor changes are followed with a lag. timer climbs while the anchor differs from
            // the point being orbited, and last_surround_pos jumps to the new anchor only once
            // timer reaches wait_follow_time (1.5 s). After that the timer drains back to 0.
            if (last_surround_pos == surround_pos) {
                timer -= STG.game_delta_time;
                if (timer < 0) {
                    timer = 0;
                }
            } else {
                if (timer >= wait_follow_time) {
                    last_surround_pos = surround_pos;
                }
                timer += STG.game_delta_time;
                if (timer > wait_follow_time) {
                    timer = wait_follow_time;
                }
            }

            // target_timer is reset to 1 on every update that has a battle target. After the
            // target clears, the unit therefore holds for one second before orbiting again.
            if (target_timer > 0) {
                target_timer -= STG.game_delta_time;
            } else {
                if ((last_surround_pos - (Vector2)transform.position).magnitude > radius) {
                    MoveTo(last_surround_pos);
                } else {  // 围绕
                    // angle is the fraction of a lap run so far at max_speed. With radius 1.5 and
                    // max_speed 3, cycle ≈ 3.14 s, and 1.57 s into it gives 0.5. offset_angle then
                    // adds this unit's slot.
                    angle = max_speed / (2 * Mathf.PI * radius) * (STG.self.played_time % cycle);
                    var a = (angle + offset_angle) * 2 * Mathf.PI;
                    var offset = new Vector2(radius * Mathf.Cos(a), radius * Mathf.Sin(a));
                    MoveTo(last_surround_pos + offset);
                }
            }
            return;
        }
        target_timer = 1;
    }

}
