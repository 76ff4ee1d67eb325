// Stand-in for UnityEngine.Physics2D, RaycastHit2D and ContactFilter2D (Unity engine): queries over the enabled colliders (circles exact, other shapes by bounds), layer masks; trigger/collision enter/exit messages for bodies; no dynamics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Vector2 centroid, point, normal;
        public float distance, fraction;
        public Collider2D collider { get; set; }
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct ContactFilter2D
    {
        public bool useTriggers, useLayerMask, useDepth, useOutsideDepth, useNormalAngle, useOutsideNormalAngle;
        public LayerMask layerMask;
        public float minDepth, maxDepth, minNormalAngle, maxNormalAngle;
        public void SetLayerMask(LayerMask mask) { layerMask = mask; useLayerMask = true; }
        public bool IsFilteringTrigger(Collider2D c) => !useTriggers && c.isTrigger;
        public bool IsFilteringLayerMask(GameObject o) => useLayerMask && (layerMask & (1 << o.layer)) == 0;
        /// <summary>
        /// Only the trigger, layer-mask and depth settings are checked; the normal-angle fields are
        /// ignored, whereas Unity filters contacts by them.
        /// </summary>
        internal bool Pass(Collider2D c)
        {
            if (IsFilteringTrigger(c) || IsFilteringLayerMask(c.gameObject)) return false;
            if (useDepth) { float z = c.transform.position.z; bool inside = z >= minDepth && z <= maxDepth; if (inside == useOutsideDepth) return false; }
            return true;
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        /// <summary>
        /// This is only stored, because queries here read transforms on every call, so there is no
        /// sync step for it to control.
        /// </summary>
        public static bool autoSyncTransforms { get; set; }
        public static bool queriesHitTriggers { get; set; } = true;

        internal static List<Collider2D> LiveColliders()
        {
            var r = new List<Collider2D>();
            var list = Collider2D.all;
            for (int i = list.Count - 1; i >= 0; i--)
            {
                var c = list[i];
                if (!c) list.RemoveAt(i);
            }
            foreach (var c in list) if (c.Live) r.Add(c);
            return r;
        }
        static bool Pass(Collider2D c, int mask, float minDepth, float maxDepth)
        {
            if ((mask & (1 << c.gameObject.layer)) == 0) return false;
            if (c.isTrigger && !queriesHitTriggers) return false;
            float z = c.transform.position.z;
            return z >= minDepth && z <= maxDepth;
        }
        static List<Collider2D> Query(Func<Collider2D, bool> shape, int mask, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            var r = new List<Collider2D>();
            foreach (var c in LiveColliders()) if (Pass(c, mask, minDepth, maxDepth) && shape(c)) r.Add(c);
            return r;
        }
        static List<Collider2D> Query(Func<Collider2D, bool> shape, ContactFilter2D filter)
        {
            var r = new List<Collider2D>();
            foreach (var c in LiveColliders()) if (filter.Pass(c) && shape(c)) r.Add(c);
            return r;
        }
        static int Fill<T>(List<T> found, T[] results)
        {
            int n = Math.Min(found.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = found[i];
            return n;
        }
        static int Fill<T>(List<T> found, List<T> results) { results.Clear(); results.AddRange(found); return found.Count; }

        // --- geometry ---
        static Rect Box(Collider2D c) { Bounds b = c.bounds; return Rect.MinMaxRect(b.min.x, b.min.y, b.max.x, b.max.y); }
        static Vector2 Clamp(Rect r, Vector2 p) => new Vector2(Mathf.Clamp(p.x, r.xMin, r.xMax), Mathf.Clamp(p.y, r.yMin, r.yMax));
        /// <summary>
        /// Non-circle shapes are tested as their axis-aligned world bounds, so a rotated box or
        /// polygon can report overlaps that Unity's exact shape test would not.
        /// </summary>
        internal static bool ShapeOverlapsCircle(Collider2D c, Vector2 p, float r)
        {
            if (c.IsCircle) { float R = c.WorldRadius + r; return (c.WorldCenter - p).sqrMagnitude <= R * R; }
            return (Clamp(Box(c), p) - p).sqrMagnitude <= r * r;
        }
        static bool ShapeOverlapsRect(Collider2D c, Rect box)
        {
            if (c.IsCircle) { Vector2 ctr = c.WorldCenter; float r = c.WorldRadius; return (Clamp(box, ctr) - ctr).sqrMagnitude <= r * r; }
            Rect b = Box(c);
            return b.xMin <= box.xMax && b.xMax >= box.xMin && b.yMin <= box.yMax && b.yMax >= box.yMin;
        }
        internal static bool ShapesOverlap(Collider2D a, Collider2D b)
        {
            if (a.IsCircle) return ShapeOverlapsCircle(b, a.WorldCenter, a.WorldRadius);
            return ShapeOverlapsRect(b, Box(a));
        }

        // A ray (or a circle of radius r swept along it) against one collider.
        static bool Cast(Collider2D c, Vector2 o, Vector2 d, float maxDist, float r, out RaycastHit2D hit)
        {
            hit = default;
            float t; Vector2 n;
            if (c.IsCircle)
            {
                Vector2 ctr = c.WorldCenter, m = o - ctr;
                float R = c.WorldRadius + r;
                float cc = Vector2.Dot(m, m) - R * R;
                if (cc <= 0f) { t = 0f; n = -d; }
                else
                {
                    float b = Vector2.Dot(m, d), disc = b * b - cc;
                    if (b > 0f || disc < 0f) return false;
                    t = -b - (float)Math.Sqrt(disc);
                    n = (o + d * t - ctr).normalized;
                }
            }
            else
            {
                // Boxes and polygons are cast against their axis-aligned bounds, grown by r on
                // each side with square corners, rather than against their exact outline as in
                // Unity.
                Rect box = Box(c);
                box = Rect.MinMaxRect(box.xMin - r, box.yMin - r, box.xMax + r, box.yMax + r);
                if (box.Contains(o) || (o.x == box.xMax && o.y >= box.yMin && o.y <= box.yMax) || (o.y == box.yMax && o.x >= box.xMin && o.x <= box.xMax)) { t = 0f; n = -d; }
                else
                {
                    float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = 0;
                    for (int i = 0; i < 2; i++)
                    {
                        float oi = o[i], di = d[i], lo = i == 0 ? box.xMin : box.yMin, hi = i == 0 ? box.xMax : box.yMax;
                        if (Math.Abs(di) < 1E-09f) { if (oi < lo || oi > hi) return false; continue; }
                        float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                        if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                        if (t1 > tmin) { tmin = t1; axis = i; }
                        tmax = Math.Min(tmax, t2);
                    }
                    if (tmax < tmin || tmax < 0f) return false;
                    t = Math.Max(tmin, 0f);
                    n = axis == 0 ? new Vector2(-Math.Sign(d.x), 0f) : new Vector2(0f, -Math.Sign(d.y));
                }
            }
            if (t > maxDist) return false;
            Vector2 centre = o + d * t;
            hit = new RaycastHit2D { collider = c, distance = t, fraction = float.IsInfinity(maxDist) || maxDist == 0f ? 0f : t / maxDist, normal = n, centroid = centre, point = t == 0f && r == 0f ? o : centre - n * r };
            return true;
        }
        static List<RaycastHit2D> CastAll(Vector2 o, Vector2 dir, float distance, float r, int mask, float minDepth, float maxDepth)
        {
            var hits = new List<RaycastHit2D>();
            if (dir.sqrMagnitude < 1E-12f)
            {
                foreach (var c in Query(c => ShapeOverlapsCircle(c, o, r), mask, minDepth, maxDepth))
                    hits.Add(new RaycastHit2D { collider = c, point = o, centroid = o, distance = 0f, normal = Vector2.zero });
                return hits;
            }
            Vector2 d = dir.normalized;
            foreach (var c in LiveColliders())
                if (Pass(c, mask, minDepth, maxDepth) && Cast(c, o, d, distance, r, out var h)) hits.Add(h);
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }
        static RaycastHit2D First(List<RaycastHit2D> hits) => hits.Count > 0 ? hits[0] : default;

        // --- circle ---
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        { var l = Query(c => ShapeOverlapsCircle(c, point, radius), layerMask, minDepth, maxDepth); return l.Count > 0 ? l[0] : null; }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => Query(c => ShapeOverlapsCircle(c, point, radius), layerMask, minDepth, maxDepth).ToArray();
        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => Fill(Query(c => ShapeOverlapsCircle(c, point, radius), layerMask, minDepth, maxDepth), results);
        public static int OverlapCircle(Vector2 point, float radius, ContactFilter2D contactFilter, List<Collider2D> results)
            => Fill(Query(c => ShapeOverlapsCircle(c, point, radius), contactFilter), results);

        // --- rays and circle casts ---
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => First(CastAll(origin, direction, distance, 0f, layerMask, minDepth, maxDepth));
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => CastAll(origin, direction, distance, 0f, layerMask, minDepth, maxDepth).ToArray();
        public static int CircleCastNonAlloc(Vector2 origin, float radius, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => Fill(CastAll(origin, direction, distance, radius, layerMask, minDepth, maxDepth), results);

        // --- contact messages: each frame, a body's colliders against all others ---
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        /// <summary>
        /// Nothing is moved, and only Enter and Exit messages are sent; Unity also integrates the
        /// bodies and sends Stay messages on every step.
        /// </summary>
        internal static void Simulate()
        {
            var live = LiveColliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var body = new Dictionary<Collider2D, Rigidbody2D>();
            foreach (var c in live) { var rb = c.attachedRigidbody; if (rb && rb.simulated) body[c] = rb; }
            foreach (var a in body.Keys)
                foreach (var b in live)
                {
                    if (a == b) continue;
                    body.TryGetValue(b, out var rbb);
                    if (rbb == body[a]) continue;
                    if (rbb != null && now.Contains((b, a))) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && body[a].bodyType != RigidbodyType2D.Dynamic && (rbb == null || rbb.bodyType != RigidbodyType2D.Dynamic)) continue;
                    if (!ShapesOverlap(a, b)) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b)) && !touching.Contains((b, a))) Contact(a, b, trigger, "Enter");
                }
            // A pair with a destroyed collider gets no Exit message here, whereas Unity, with
            // callbacksOnDisable on by default, still sends one.
            foreach (var p in touching)
                if (!now.Contains(p) && !now.Contains((p.Item2, p.Item1)) && p.Item1 && p.Item2)
                    Contact(p.Item1, p.Item2, p.Item1.isTrigger || p.Item2.isTrigger, "Exit");
            touching = now;
        }
        static void Contact(Collider2D a, Collider2D b, bool trigger, string phase)
        {
            if (trigger)
            {
                a.gameObject.SendMessage("OnTrigger" + phase + "2D", b, SendMessageOptions.DontRequireReceiver);
                if (b && b.gameObject != null) b.gameObject.SendMessage("OnTrigger" + phase + "2D", a, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                a.gameObject.SendMessage("OnCollision" + phase + "2D", new Collision2D { collider = b, otherCollider = a }, SendMessageOptions.DontRequireReceiver);
                if (b && b.gameObject != null) b.gameObject.SendMessage("OnCollision" + phase + "2D", new Collision2D { collider = a, otherCollider = b }, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
