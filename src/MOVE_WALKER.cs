/*
 * Moves a ground unit with a Unity NavMeshAgent that plans and simulates the path but never moves
 * the transform itself; Sort copies the agent's next position into the transform. MoveTo and
 * WarpTo snap their targets onto the NavMesh first. Each OnGameUpdate refreshes speed and
 * avoidance priority, measures actual velocity from the transform, and calls Stop when the unit is
 * stuck. EnableMove, DisableMove and SetCollider switch the agent and its avoidance on and off.
 */
using UnityEngine.AI;

public class MOVE_WALKER : Unit_Move {
    public NavMeshAgent nav;

    public override void Init(STG_Unit unit_) {
        base.Init(unit_);
        nav = base.gameObject.GetComponent<NavMeshAgent>();
        if (nav == null) {
            nav = base.gameObject.AddComponent<NavMeshAgent>();
        }
        nav.acceleration = 50;
        nav.autoBraking = true;
        nav.autoRepath = false;
        nav.obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        nav.radius = 0.15f;
        nav.height = 0.033f;
        // The agent leaves position and rotation alone, and Sort applies its position instead.
        nav.updatePosition = false;
        nav.updateRotation = false;
        nav.updateUpAxis = false;
        nav.speed = unit.unit_data.move_speed.value;
        // Area masks are bit sets: monsters may walk areas 0, 2 and 3 (13), all other factions
        // areas 0 and 2 (5).
        if (unit.fraction == Fraction.MONSTER) {
            nav.areaMask = 12 + 1;
        } else {
            nav.areaMask = 4 + 1;
        }
        nav.Warp(base.transform.position);
    }

    public void Update() {
        // isStopped may only be set on an enabled agent that stands on the NavMesh, hence the
        // guard.
        if (nav.enabled && nav.isOnNavMesh) {
            nav.isStopped = STG.self.paused;
        }
    }

    protected override void Sort() {
        var p = nav.nextPosition;
        // Depth follows screen height: y 10 gives z -0.9 and y 0 gives -1, so lower units get a
        // smaller z.
        p.z = p.y * 0.01f - 1;
        base.transform.position = p;
    }

    public override void OnGameUpdate() {
        base.OnGameUpdate();
        if (unit.dead)
            return;
        if (!active)
            return;
        var remain_dist = UnityEngine.Vector2.Distance(nav.destination, base.transform.position);
        // Priority falls as the remaining distance grows, and a lower number wins in NavMeshAgent.
        // 4 units away gives 99 - 20 = 79, and 19.8 units or more gives 0.
        var xx = UnityEngine.Mathf.Max(0, 99 - (int)(remain_dist * 5));
        SetAvoidence(xx);
        if (last_speed != unit.unit_data.move_speed.value) {
            last_speed = unit.unit_data.move_speed.value;
            nav.speed = last_speed;
        }

        if (moving) {
            // Velocity is measured from how far the transform moved since the last update, not
            // read from the agent.
            actual_velo = ((UnityEngine.Vector2)base.transform.position - last_pos) / STG.game_delta_time;
            actual_velo_m = actual_velo.magnitude;
            last_pos = base.transform.position;
        } else {
            actual_velo = UnityEngine.Vector2.zero;
        }
        bool pend = nav.pathPending;
        // Five updates in a row that are moving below speed 0.3, with no path being computed,
        // count as stuck and call Stop.
        if ((moving && actual_velo_m < 0.3f)
            && !pend)
        {
            low_velo_cd++;
            if (low_velo_cd >= 5) {
                Stop();
            }
        } else {
            low_velo_cd = 0;
        }
    }

    public override void WarpTo(UnityEngine.Vector3 target_position) {
        base.WarpTo(target_position);
        if (!active)
            return;
        // Lands on the nearest NavMesh point within 100 units; if there is none, the agent stays
        // where it was.
        if (UnityEngine.AI.NavMesh.SamplePosition(target_position, out var hit, 100, -1)) {
            nav.Warp(hit.position);
        }
    }

    public override void Repel(UnityEngine.Vector3 target_position) {
        base.Repel(target_position);
        if (active) {
            nav.Warp(target_position);
        }
    }

    public override void MoveTo(UnityEngine.Vector2 target_position) {
        if (!active) {
            return;
        }
        if (!nav.isOnNavMesh) {
            return;
        }

        if (target_position == (UnityEngine.Vector2)transform.position)
            return;

        // Targets more than 5 units from any NavMesh are dropped without a move.
        if (UnityEngine.AI.NavMesh.SamplePosition(target_position, out var hit, 5, -1)) {
            target_position = hit.position;
            base.MoveTo(target_position);
            nav.isStopped = false;
            nav.SetDestination(target_position);
        }
    }

    public override void Stop() {
        base.Stop();
        if (!active)
            return;
        if (!nav.isOnNavMesh) {
            return;
        }
        // Stopping is done by pathing the agent to its current spot.
        nav.SetDestination(transform.position);
    }

    public virtual void SetAvoidence(int level) {
        nav.avoidancePriority = level;
    }

    public virtual void ReSetAvoidence() {
        nav.avoidancePriority = 50;
    }

    public override void EnableMove() {
        base.EnableMove();
        nav.enabled = true;
    }

    public override void DisableMove() {
        base.DisableMove();
        nav.enabled = false;
    }

    public override void SetCollider(bool is_on) {
        base.SetCollider(is_on);
        // Avoidance follows the collider state, so a unit with its collider off passes through
        // others.
        if (is_on) {
            nav.obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        } else {
            nav.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
        }
    }
}
