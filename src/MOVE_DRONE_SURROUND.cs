/*
 * Makes a flying unit orbit the unit it is bound to. A static table maps each bound unit to the
 * drones circling it, and UpdateOffsetAngle spreads their angles evenly so they share one ring.
 * SetDroneTarget registers the drone in that table and Init hooks the drone's death to respace the
 * ring. Each OnGameUpdate runs MOVE_FLOAT's flight step, then OnDroneUpdate picks the next point
 * on the circle.
 */
using System.Collections.Generic;
using UnityEngine;

public class MOVE_DRONE_SURROUND : MOVE_FLOAT, IDrone {
    public STG_Unit binded_unit;
    public STG_Unit self_unit;
    protected float time_max = 0.1f;
    /// <summary>
    /// This table is shared by all instances. It maps each bound unit to the drones circling it,
    /// and their order in the list sets their offset_angle.
    /// </summary>
    private static Dictionary<STG_Unit, List<STG_Unit>> dic_surround_units = new Dictionary<STG_Unit, List<STG_Unit>>();
    protected Vector2 surround_pos;
    /// <summary> 角度 </summary>
    protected float angle;
    /// <summary> 一周需要的秒数 </summary>
    protected float cycle;
    protected float radius = 1.5f;
    /// <summary> 角度 </summary>
    public float offset_angle;

    /// <summary> 单位追随需要等待提挡那时间 </summary>
    protected readonly float wait_follow_time;
    protected float timer;

    public override void Init(STG_Unit unit_) {
        base.Init(unit_);
        self_unit = unit_;
        radius = unit_.sd.main.GetAsFloat("radius", 1.5f);
        stop_distance = 0;
        // Seconds for one lap at full speed: radius 1.5 and max_speed 3 give 2π·1.5/3 ≈ 3.14 s. A
        // zero or negative speed stores -1.
        cycle = max_speed <= 0 ? -1 : (2 * Mathf.PI * radius / max_speed);
        unit.EVENT_Die += (u) => {
            UpdateOffsetAngle(binded_unit);
        };
    }

    public override void OnGameUpdate() {
        base.OnGameUpdate();
        OnDroneUpdate();
    }

    public void SetDroneTarget(STG_Unit bind_unit) {
        binded_unit = bind_unit;
        if (binded_unit == null) {
            return;
        }
        if (!dic_surround_units.ContainsKey(binded_unit)) {
            List<STG_Unit> list = new List<STG_Unit>();
            dic_surround_units.Add(bind_unit, list);
        }
        dic_surround_units[binded_unit].Add(self_unit);
        UpdateOffsetAngle(binded_unit);
    }

    public STG_Unit GetDroneTarget() {
        return binded_unit;
    }
    public void OnUnitDie(STG_Unit u) {
        if (u) {
            if (dic_surround_units.ContainsKey(binded_unit)) {
                dic_surround_units[binded_unit].Remove(u);
                UpdateOffsetAngle(binded_unit);
            }
        }
    }

    /// <summary>
    /// Walks the list backward so that RemoveAt doesn't shift entries not yet visited. It drops
    /// null units and units whose move is not a surround drone. Each remaining drone gets
    /// offset_angle = i / len as a fraction of a full turn, so four drones get 0, 0.25, 0.5 and
    /// 0.75.
    /// </summary>
    public static void UpdateOffsetAngle(STG_Unit bind_unit) {
        if (bind_unit == null) {
            return;
        }
        int len = dic_surround_units[bind_unit].Count;
        for (int i = len - 1; i >= 0; i--) {
            var u = dic_surround_units[bind_unit][i];
            if (u == null) {
                dic_surround_units[bind_unit].RemoveAt(i);
                continue;
            }
            var m = u.move as MOVE_DRONE_SURROUND;
            if (m == null) {
                dic_surround_units[bind_unit].RemoveAt(i);
                continue;
            }
            m.offset_angle = 1f * i / len;
        }
    }
    public void OnDroneUpdate() {
        if (binded_unit == null || binded_unit.dead) {
            self_unit.Die(true);
            return;
        }
        if (!active)
            return;
        if (ignore_target || (self_unit.unit_ai.battle_target == null)) {
            // While the bound unit stands still, the orbit centre tracks it exactly and the follow
            // timer drains toward zero. While it moves, the centre only catches up once timer has
            // reached wait_follow_time.
            if (!binded_unit.move.moving) {  //Only move surround
                surround_pos = binded_unit.transform.position;
                timer -= STG.game_delta_time;
                if (timer < 0) {
                    timer = 0;
                }
            } else {  // Follow The Unit
                if (timer >= wait_follow_time) {
                    surround_pos = binded_unit.transform.position;
                }
                timer += STG.game_delta_time;
                if (timer > wait_follow_time) {
                    timer = wait_follow_time;
                }
            }

            // Farther than one radius from the centre, the drone flies straight in; inside that
            // radius, it steers to the ring point for the current time.
            if ((surround_pos - (Vector2)transform.position).magnitude > radius) {
                MoveTo(surround_pos);
            } else {  // 围绕
                // angle is the fraction of a lap done so far: speed divided by circumference,
                // times seconds into the current cycle. E.g. speed 3, radius 1.5 and 1.57 s into
                // the cycle give about 0.5, half a lap. offset_angle then shifts each drone to its
                // own slot.
                angle = speed / (2 * Mathf.PI * radius) * (STG.self.played_time % cycle);
                var a = (angle + offset_angle) * 2 * Mathf.PI;
                var offset = new Vector2(radius * Mathf.Cos(a), radius * Mathf.Sin(a));
                MoveTo(surround_pos + offset);
            }
        }
    }
}
