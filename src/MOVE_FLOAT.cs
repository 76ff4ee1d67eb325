/*
 * Moves a unit through open space without pathfinding, keeping its own position and steering
 * toward destination each OnGameUpdate. Speed ramps up toward max_speed while the unit is far
 * away, and ramps down three times faster inside stop_distance. The heading turns at most
 * turn_rate degrees per second. The result is written to the transform before Sort, so callers
 * only set destination or call MoveTo and this update does the travelling.
 */
using UnityEngine;

public class MOVE_FLOAT : Unit_Move {
    /// <summary> 当前速度 </summary>
    public float speed;
    /// <summary> 加速度 </summary>
    public float acc;
    /// <summary> 停下的距离 </summary>
    public float stop_distance;
    /// <summary> 方向 </summary>
    public Vector2 velocity; 
    /// <summary> 真实坐标 </summary>
    public Vector2 position;
    /// <summary> 方向 </summary>
    public Vector2 dir;


    /// <summary> 每秒旋转角度 </summary>
    public float turn_rate = 720;
    public float max_speed {
        get {
            // Reads the unit's live move speed stat, so a change to that stat changes the cap on
            // the next update.
            return unit.unit_data.move_speed.value;
        }
    }
    public override void Init(STG_Unit unit_) {
        base.Init(unit_);

        acc = 2;
        stop_distance = 1;
        // position is the authoritative coordinate; the transform is overwritten from it every
        // update.
        position = transform.position;
        destination = transform.position;

        turn_rate = unit_.sd.main.GetAsFloat("turn_rate", 360.0f);
    }

    public override void OnGameUpdate() {
        if (unit.dead)
            return;
        if (!active)
            return;
        var dis = (destination - position).magnitude;
        // Within stop_distance, dir is left unchanged, so the unit keeps its heading while
        // braking. With acc 2 and a 0.02 s step, speed rises 0.04 per update when accelerating and
        // falls 0.12 when braking.
        if (dis > stop_distance) {
            dir = destination - position;
            if (speed < max_speed) {
                speed += acc * STG.game_delta_time;
                if (speed > max_speed) {
                    speed = max_speed;
                }
            }
        } else if (speed > 0) {
            speed -= acc * STG.game_delta_time * 3;
            if (speed < 0) {
                speed = 0;
            }
        }

        velocity = dir.normalized;
        var sa = Vector2.SignedAngle(actual_velo, velocity);
        // Turns actual_velo by at most turn_rate·dt degrees toward velocity, and snaps to velocity
        // once the remaining angle is smaller. At 360°/s and a 0.02 s step that is 7.2° per
        // update.
        if (Mathf.Abs(sa) >= STG.game_delta_time * turn_rate) {
            var a = STG.game_delta_time * turn_rate * (sa > 0 ? 1 : -1);
            actual_velo = Quaternion.AngleAxis(a, Vector3.forward) * actual_velo;

        } else {
            actual_velo = velocity;
        }

        actual_velo_m = (actual_velo * speed).magnitude;

        position += actual_velo * speed * STG.game_delta_time;


        transform.position = position;
        Sort();

        // Five updates in a row that are moving yet under 0.3 from the destination end the move
        // through Stop.
        if (moving && dis < 0.3f)
        {
            low_velo_cd++;
            if (low_velo_cd >= 5) {
                Stop();
            }
        } else {
            low_velo_cd = 0;
        }
    }

    public override void Stop() {
        base.Stop();
        // Pulling destination onto position zeroes the distance, so the following updates only
        // brake.
        destination = position;
    }

    public override void WarpTo(UnityEngine.Vector3 target_position) {
        base.WarpTo(target_position);
        position = target_position;
    }

    public override void Repel(UnityEngine.Vector3 target_position) {
        base.Repel(target_position);
        if (active) {
            position = target_position;
        }
        // After a push, this reissues the move toward the old destination from the new spot.
        if (destination != position) {
            MoveTo(destination);
        }
    }


    private void OnDrawGizmos() {
        UnityEngine.Gizmos.color = UnityEngine.Color.white;
        UnityEngine.Gizmos.DrawLine(transform.position, destination);
        UnityEngine.Gizmos.color = UnityEngine.Color.blue;
        UnityEngine.Gizmos.DrawLine(transform.position, (UnityEngine.Vector2)transform.position + velocity);
        UnityEngine.Gizmos.color = UnityEngine.Color.red;
        UnityEngine.Gizmos.DrawLine(transform.position, (UnityEngine.Vector2)transform.position + actual_velo);
    }
}
