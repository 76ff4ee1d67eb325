// Stand-in for UnityEngine.AI.NavMeshAgent (Unity engine): each frame (from Engine.FrameUpdate) the agent moves straight toward its destination at its speed (in the x/y plane of this 2D game, as its agents use updateUpAxis false).
using System;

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

        public float speed { get; set; } = 3.5f;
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
        public bool pathPending => false;
        public bool isOnNavMesh => enabled && gameObject != null && gameObject.activeInHierarchy;

        public Vector3 nextPosition
        {
            get { if (!pos_known) { sim_pos = transform.position; pos_known = true; } return sim_pos; }
            set { sim_pos = value; pos_known = true; if (updatePosition) transform.position = value; }
        }
        public Vector3 destination { get => has_path ? dest : nextPosition; set => SetDestination(value); }

        public NavMeshPath path
        {
            get { var p = new NavMeshPath(); if (has_path) p.SetLine(nextPosition, dest); return p; }
            set => SetPath(value);
        }

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, v.y, 0f);

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh) return false;
            dest = target;
            has_path = true;
            return true;
        }
        public bool SetPath(NavMeshPath p)
        {
            if (p == null || p.m_Corners.Length == 0) { ResetPath(); return false; }
            return SetDestination(p.m_Corners[p.m_Corners.Length - 1]);
        }
        public void ResetPath() { has_path = false; velocity = Vector3.zero; }
        public void Stop() { isStopped = true; }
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
                Vector3 d = Flat(dest - pos);
                float dist = d.magnitude, step = speed * Time.deltaTime;
                if (dist <= stoppingDistance || dist < 1E-04f)
                {
                    velocity = Vector3.zero;
                }
                else
                {
                    float move = Math.Min(step, dist - stoppingDistance);
                    Vector3 dir = d / dist;
                    pos += dir * move;
                    velocity = Time.deltaTime > 0f ? dir * (move / Time.deltaTime) : Vector3.zero;
                    sim_pos = pos;
                    if (updateRotation && dir.sqrMagnitude > 0f)
                        transform.rotation = updateUpAxis ? Quaternion.LookRotation(new Vector3(dir.x, 0f, dir.y)) : Quaternion.LookRotation(Vector3.forward, dir);
                }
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
