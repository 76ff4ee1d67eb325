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
        public bool usedByEffector { get; set; }
        public float density { get; set; } = 1f;
        public Rigidbody2D attachedRigidbody => gameObject == null ? null : GetComponentInParent<Rigidbody2D>();

        internal bool Live => this && enabled && gameObject != null && gameObject.activeInHierarchy;
        internal Vector2 WorldCenter => transform.TransformPoint(offset);
        internal float Scale2D { get { Vector3 s = transform.lossyScale; return Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }

        // Circle colliders answer as circles; every other shape as its world bounds (a box).
        internal virtual bool IsCircle => false;
        internal virtual float WorldRadius => 0f;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public bool OverlapPoint(Vector2 p) => Physics2D.ShapeOverlapsCircle(this, p, 0f);
        public Vector2 ClosestPoint(Vector2 p) => Physics2D.ClosestPoint(this, p);
        public bool IsTouching(Collider2D other) => Physics2D.ShapesOverlap(this, other);
        public bool IsTouchingLayers(int layerMask = -1)
        {
            foreach (var c in Physics2D.LiveColliders()) if (c != this && (layerMask & (1 << c.gameObject.layer)) != 0 && Physics2D.ShapesOverlap(this, c)) return true;
            return false;
        }
        public ColliderDistance2D Distance(Collider2D other)
        {
            Vector2 pa = ClosestPoint(other.bounds.center), pb = other.ClosestPoint(pa);
            float d = (pb - pa).magnitude;
            bool over = Physics2D.ShapesOverlap(this, other);
            return new ColliderDistance2D { pointA = pa, pointB = pb, distance = over ? -d : d, isValid = true, normal = d > 0f ? (pb - pa) / d : Vector2.zero };
        }
    }

    public struct ColliderDistance2D
    {
        public Vector2 pointA, pointB, normal;
        public float distance;
        public bool isValid;
        public bool isOverlapped => distance < 0f;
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
        public bool autoTiling { get; set; }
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
        List<Vector2[]> paths = new List<Vector2[]> { new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) } };
        public Vector2[] points { get => paths.Count > 0 ? (Vector2[])paths[0].Clone() : new Vector2[0]; set => SetPath(0, value); }
        public int pathCount { get => paths.Count; set { while (paths.Count < value) paths.Add(new Vector2[0]); if (paths.Count > value) paths.RemoveRange(value, paths.Count - value); } }
        public Vector2[] GetPath(int index) => (Vector2[])paths[index].Clone();
        public void SetPath(int index, Vector2[] points) { if (index >= paths.Count) pathCount = index + 1; paths[index] = (Vector2[])(points ?? new Vector2[0]).Clone(); }
        public void SetPath(int index, List<Vector2> points) => SetPath(index, points?.ToArray());
        public int GetTotalPointCount() { int n = 0; foreach (var p in paths) n += p.Length; return n; }
        public void CreatePrimitive(int sides, Vector2 scale, Vector2 offset)
        {
            var p = new Vector2[sides];
            for (int i = 0; i < sides; i++) { float a = i * Mathf.PI * 2f / sides; p[i] = offset + Vector2.Scale(new Vector2(Mathf.Cos(a), Mathf.Sin(a)), scale * 0.5f); }
            paths = new List<Vector2[]> { p };
        }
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

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody => collider?.attachedRigidbody;
        public Rigidbody2D otherRigidbody => otherCollider?.attachedRigidbody;
        public GameObject gameObject => collider?.gameObject;
        public Transform transform => collider?.transform;
        public Vector2 relativeVelocity { get; internal set; }
        public bool enabled => true;
        public int contactCount => 0;
    }
}
