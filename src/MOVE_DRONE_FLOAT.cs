/*
 * Makes a flying unit trail the unit it is bound to. Each OnGameUpdate first runs MOVE_FLOAT's
 * flight step, then OnDroneUpdate picks a new destination when the drone has drifted too far away.
 */
using UnityEngine;

/// <summary>行者</summary>
public class MOVE_DRONE_FLOAT : MOVE_FLOAT, IDrone {
    public STG_Unit binded_unit;
    public STG_Unit self_unit;
    protected float time_max = 0.1f;

    protected float timer;

    public override void Init(STG_Unit unit_) {
        base.Init(unit_);
        self_unit = unit_;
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
        // A drone cannot outlive its bound unit: once that unit is missing or dead, the drone
        // kills itself.
        if (binded_unit == null || binded_unit.dead) {
            self_unit.Die(true);
            return ;
        }
        if (!active)
            return;
        if (ignore_target || (self_unit.unit_ai.battle_target == null)) {
            Vector2 tempS = binded_unit.transform.position - base.transform.position;
            // It only retargets while more than 2 units away, and at most once every time_max
            // seconds. E.g. with the bound unit 5 units east, it aims 1 unit west of that unit,
            // jittered up to 1 unit in any direction.
            if (tempS.magnitude > 2f) {
                timer += STG.game_delta_time;
                if (timer > time_max) {
                    timer = 0;
                    Vector3 target = binded_unit.transform.position - (Vector3)tempS.normalized * 1f;
                    target += (Vector3)UnityEngine.Random.insideUnitCircle * 1f;
                    destination = target;
                }
            }
        }
    }
}
