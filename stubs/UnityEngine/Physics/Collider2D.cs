// Stand-in for UnityEngine.Collider2D and its shapes (Unity engine): shapes in world space that Physics2D queries; no dynamics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> all = new List<Collider2D>();

        protected Collider2D() { all.Add(this); FrameHooks.Ensure(); }

        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody => gameObject == null ? null : GetComponentInParent<Rigidbody2D>();

        internal bool Live => this && enabled && gameObject != null && gameObject.activeInHierarchy;
        internal Vector2 WorldCenter => transform.TransformPoint(offset);
        internal float Scale2D { get { Vector3 s = transform.lossyScale; return Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }

        // Circle colliders answer as circles; every other shape as its world bounds (a box).
        internal virtual bool IsCircle => false;
        internal virtual float WorldRadius => 0f;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public struct ColliderDistance2D
    {
        public float distance;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override bool IsCircle => true;
        internal override float WorldRadius => radius * Scale2D;
        public override Bounds bounds { get { float r = WorldRadius; return new Bounds(WorldCenter, new Vector3(r * 2f, r * 2f, 0f)); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public float edgeRadius { get; set; }
        public override Bounds bounds
        {
            get
            {
                Vector2 h = size * 0.5f;
                var b = new Bounds(transform.TransformPoint(offset - h), Vector3.zero);
                b.Encapsulate(transform.TransformPoint(offset + h));
                b.Encapsulate(transform.TransformPoint(offset + new Vector2(h.x, -h.y)));
                b.Encapsulate(transform.TransformPoint(offset + new Vector2(-h.x, h.y)));
                b.Expand(edgeRadius * 2f * Scale2D);
                return b;
            }
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        /// <summary>
        /// This is a fixed unit square that cannot be changed, while Unity's PolygonCollider2D
        /// takes its shape from SetPath or the points property.
        /// </summary>
        List<Vector2[]> paths = new List<Vector2[]> { new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) } };
        public override Bounds bounds => PointBounds(this, paths);
        internal static Bounds PointBounds(Collider2D c, List<Vector2[]> paths)
        {
            bool first = true;
            var b = new Bounds(c.transform.position, Vector3.zero);
            foreach (var path in paths)
                foreach (var p in path)
                {
                    Vector3 w = c.transform.TransformPoint(p + c.offset);
                    w.z = c.transform.position.z;
                    if (first) { b = new Bounds(w, Vector3.zero); first = false; } else b.Encapsulate(w);
                }
            return b;
        }
    }

    /// <summary>
    /// This carries only the two colliders, while Unity's Collision2D also reports contact points,
    /// relative velocity and the bodies involved.
    /// </summary>
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Transform transform => collider?.transform;
    }
}
