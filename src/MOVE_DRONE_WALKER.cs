/*
 * Ground version of the trailing drone. It moves with MOVE_WALKER's NavMesh movement, keeps within
 * drone_dist of its bound unit, and dies when that unit is gone.
 */
using UnityEngine;
using UnityEngine.AI;

/// <summary>小兵，基本寡妇行为</summary>
public class MOVE_DRONE_WALKER : MOVE_WALKER, IDrone {
    public STG_Unit binded_unit;
    public STG_Unit self_unit;
    protected float time_max = 0.1f;
    protected float drone_dist = 2;
    protected float timer;

    public override void Init(STG_Unit unit_) {
        base.Init(unit_);
        self_unit = unit_;

        // Read from the unit's config, falling back to 2 when the key is missing.
        drone_dist = unit_.sd.main.GetAsFloat("drone_dist", 2.0f);
    }

    public override void OnGameUpdate() {
        base.OnGameUpdate();
        OnDroneUpdate();
    }

    public void SetDroneTarget(STG_Unit bind_unit) {
        binded_unit = bind_unit;
    }

    public STG_Unit GetDroneTarget() {
        return binded_unit;
    }

    public void OnDroneUpdate() {
        if (binded_unit == null || binded_unit.dead) {
            self_unit.Die(true);
            return;
        }
        if (ignore_target || (self_unit.unit_ai.battle_target == null)) {
            Vector2 tempS = binded_unit.transform.position - base.transform.position;
            // Outside drone_dist, it reissues a move at most once every time_max seconds. The
            // target is drone_dist·0.75 short of the bound unit along the line from the drone, so
            // the default 2 stops 1.5 units short, inside the range rather than on its edge.
            if (tempS.magnitude > drone_dist) {
                timer += STG.game_delta_time;
                if (timer > time_max) {
                    timer = 0;
                    Vector3 target = binded_unit.transform.position - (Vector3)tempS.normalized * drone_dist * 0.75f;
                    MoveTo(target);
                }
            }
        }
    }
}
