// Stand-in for UnityEngine.AI.NavMeshAgent (Unity engine): a destination gets a path over the surface (NavMesh), from the agent's
// nearest point on it to the one nearest the destination (partial when that can't be reached); each frame (from Engine.FrameUpdate)
// the agent follows the path's corners at its speed (in the x/y plane of this 2D game, as its agents use updateUpAxis false).
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour, IFrameTick
    {
        public NavMeshAgent() { FrameHooks.Add(this); }
        // As in Unity, a disabled agent drops its path and, enabled again, starts from the transform.
        public new bool enabled
        {
            get => base.enabled;
            set { if (value != base.enabled) { pos_known = false; has_path = false; velocity = Vector3.zero; } base.enabled = value; }
        }
        Vector3 sim_pos;
        bool pos_known;
        Vector3 dest;
        bool has_path;
        Vector3[] corners = new Vector3[0];
        int corner;
        NavMeshPathStatus status;

        public float speed { get; set; } = 3.5f;
        /// <summary>
        /// Acceleration, autoBraking, autoRepath, radius, avoidance and priority are stored but
        /// never read: FrameTick moves at full speed from the first frame, whereas Unity's agent
        /// speeds up and slows down by them and steers around other agents.
        /// </summary>
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public bool autoBraking { get; set; } = true;
        public bool autoRepath { get; set; } = true;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int avoidancePriority { get; set; } = 50;
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public int areaMask { get; set; } = -1;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool updateUpAxis { get; set; } = true;
        public bool isStopped { get; set; }
        public Vector3 velocity { get; set; }
        /// <summary>
        /// Always false here, as paths are planned at once; in Unity it can be true for a while
        /// after SetDestination.
        /// </summary>
        public bool pathPending => false;
        /// <summary>
        /// Only checks that the agent is enabled and its object active, unlike Unity, which also
        /// needs the agent to be placed on the NavMesh.
        /// </summary>
        public bool isOnNavMesh => enabled && gameObject != null && gameObject.activeInHierarchy;

        public Vector3 nextPosition
        {
            get { if (!pos_known) { sim_pos = transform.position; pos_known = true; } return sim_pos; }
            set { sim_pos = value; pos_known = true; if (updatePosition) transform.position = value; }
        }
        public Vector3 destination { get => has_path ? dest : nextPosition; set => SetDestination(value); }

        public NavMeshPath path
        {
            get
            {
                var p = new NavMeshPath();
                if (has_path) { var left = new List<Vector3> { nextPosition }; for (int i = corner; i < corners.Length; i++) left.Add(corners[i]); p.Set(left.ToArray(), status); }
                return p;
            }
            set => SetPath(value);
        }

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, v.y, 0f);

        public bool SetDestination(Vector3 target)
        {
            var p = new NavMeshPath();
            return isOnNavMesh && NavMesh.Plan(nextPosition, float.MaxValue, target, float.MaxValue, areaMask, p) && SetPath(p);
        }
        public bool SetPath(NavMeshPath p)
        {
            if (p == null || p.m_Corners.Length == 0) { ResetPath(); return false; }
            if (!isOnNavMesh) return false;
            corners = p.corners;
            corner = 0;
            status = p.status;
            dest = corners[corners.Length - 1];
            has_path = true;
            return true;
        }
        public void ResetPath() { has_path = false; velocity = Vector3.zero; }
        public void Stop() { isStopped = true; }
        /// <summary>
        /// Always succeeds here, even far from any surface; Unity's Warp returns false when no
        /// NavMesh is near the new position.
        /// </summary>
        public bool Warp(Vector3 newPosition)
        {
            sim_pos = newPosition; pos_known = true;
            transform.position = newPosition;
            has_path = false;
            velocity = Vector3.zero;
            return true;
        }
        public void Move(Vector3 offset) { nextPosition = nextPosition + offset; }

        void IFrameTick.FrameTick()
        {
            Vector3 pos = nextPosition;
            if (!has_path || isStopped)
            {
                velocity = Vector3.zero;
            }
            else
            {
                Vector3 from = pos;
                float step = speed * Time.deltaTime;
                while (corner < corners.Length)
                {
                    bool last = corner == corners.Length - 1;
                    Vector3 d = Flat(corners[corner] - pos);
                    float dist = d.magnitude, left = last ? dist - stoppingDistance : dist;
                    if (left < 1E-04f) { if (last) break; corner++; continue; }
                    if (step <= 0f) break;
                    float move = Math.Min(step, left);
                    pos += d / dist * move;
                    step -= move;
                }
                Vector3 moved = Flat(pos - from);
                velocity = Time.deltaTime > 0f ? moved / Time.deltaTime : Vector3.zero;
                sim_pos = pos;
                if (updateRotation && moved.sqrMagnitude > 0f)
                    transform.rotation = updateUpAxis ? Quaternion.LookRotation(new Vector3(moved.x, 0f, moved.y)) : Quaternion.LookRotation(Vector3.forward, moved);
            }
            if (updatePosition) transform.position = sim_pos;
        }
    }

    public class NavMeshObstacle : Behaviour
    {
        public bool carving { get; set; }
        public NavMeshObstacleShape shape { get; set; } = NavMeshObstacleShape.Capsule;
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
    }
}
