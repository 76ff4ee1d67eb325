// Stand-in for UnityEngine.AI.NavMesh, NavMeshHit, NavMeshPath, NavMeshData (Unity engine): the surfaces the game
// builds (NavMeshSurface), as unit cells of the x/y plane of this 2D game, each with its area; a query sees the cells
// whose area is in its mask (area 1, Not Walkable, is no surface). SamplePosition gives the nearest point on them,
// Raycast where a line leaves them, CalculatePath an A* over the cells (8 ways, no cutting of corners) drawn to its
// corners: partial, to the nearest reachable point, when the target can't be reached. z passes through.
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }
    public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }
    public enum NavMeshObstacleShape { Capsule, Box }

    public struct NavMeshHit
    {
        public Vector3 position, normal;
        public float distance;
        public int mask;
        public bool hit;
    }

    public class NavMeshPath
    {
        internal Vector3[] m_Corners = new Vector3[0];
        public Vector3[] corners => (Vector3[])m_Corners.Clone();
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
        internal void Set(Vector3[] c, NavMeshPathStatus s) { m_Corners = c; status = s; }
    }

    // The cells of one surface's sources: a mesh covers the cells whose centre its triangles hold; an object with no
    // mesh stands for the tile prefab (a unit quad), the cells under its square. Where sources overlap Not Walkable
    // wins, else the higher area.
    public class NavMeshData : Object
    {
        internal readonly Dictionary<(int x, int y), int> cells = new Dictionary<(int x, int y), int>();

        internal void Collect(NavMeshSurface surface)
        {
            cells.Clear();
            foreach (var t in surface.GetComponentsInChildren<Transform>())
            {
                if (t == surface.transform) continue;
                var mod = Own<NavMeshModifier>(t);
                int area = mod != null && mod.overrideArea ? mod.area : 0;
                var mf = Own<MeshFilter>(t);
                if (mf == null)
                {
                    Vector3 p = t.position, h = t.lossyScale / 2f - new Vector3(0.001f, 0.001f);
                    for (int x = (int)Math.Ceiling(p.x - h.x); x <= (int)Math.Floor(p.x + h.x); x++)
                        for (int y = (int)Math.Ceiling(p.y - h.y); y <= (int)Math.Floor(p.y + h.y); y++)
                            Put(cells, (x, y), area);
                    continue;
                }
                var v = mf.mesh.vertices;
                var tri = mf.mesh.triangles;
                for (int i = 0; i + 2 < tri.Length; i += 3)
                {
                    Vector2 a = t.TransformPoint(v[tri[i]]), b = t.TransformPoint(v[tri[i + 1]]), c = t.TransformPoint(v[tri[i + 2]]);
                    for (int x = (int)Math.Floor(Math.Min(a.x, Math.Min(b.x, c.x))); x <= (int)Math.Ceiling(Math.Max(a.x, Math.Max(b.x, c.x))); x++)
                        for (int y = (int)Math.Floor(Math.Min(a.y, Math.Min(b.y, c.y))); y <= (int)Math.Ceiling(Math.Max(a.y, Math.Max(b.y, c.y))); y++)
                        {
                            float d1 = Side(a, b, x, y), d2 = Side(b, c, x, y), d3 = Side(c, a, x, y);
                            if (!((d1 < 0 || d2 < 0 || d3 < 0) && (d1 > 0 || d2 > 0 || d3 > 0))) Put(cells, (x, y), area);
                        }
                }
            }
            NavMesh.changes++;
        }

        // A component the object has (GetComponent would add one to a placeholder).
        static T Own<T>(Transform t) where T : Component
        {
            foreach (var c in t.gameObject.components) if (c is T own && !c.destroyed) return own;
            return null;
        }

        static float Side(Vector2 a, Vector2 b, float x, float y) => (b.x - a.x) * (y - a.y) - (b.y - a.y) * (x - a.x);

        internal static void Put(Dictionary<(int x, int y), int> cells, (int x, int y) c, int area)
        {
            if (!cells.TryGetValue(c, out int old) || old != 1 && (area == 1 || area > old)) cells[c] = area;
        }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        // How far CalculatePath looks for the surface around its two ends.
        const float Extent = 0.25f;

        static readonly List<NavMeshSurface> surfaces = new List<NavMeshSurface>();
        internal static int changes;
        static int merged = -1;
        // The merged cells of the live surfaces over their bounding box (-1: none), a row of w cells from (x0, y0) up.
        static int[] areas = new int[0];
        static int x0, y0, w, h;

        internal static void Reset() { surfaces.Clear(); areas = new int[0]; w = h = 0; changes = 0; merged = -1; }
        internal static void Add(NavMeshSurface s) { if (!surfaces.Contains(s)) surfaces.Add(s); changes++; }

        // The cells of every live surface, merged again after a change.
        static void Refresh()
        {
            if (surfaces.RemoveAll(s => !s) > 0) changes++;
            if (merged == changes) return;
            merged = changes;
            var all = new Dictionary<(int x, int y), int>();
            foreach (var s in surfaces)
                if (s.navMeshData != null)
                    foreach (var kv in s.navMeshData.cells) NavMeshData.Put(all, kv.Key, kv.Value);
            x0 = y0 = int.MaxValue;
            int x1 = int.MinValue, y1 = int.MinValue;
            foreach (var c in all.Keys) { x0 = Math.Min(x0, c.x); x1 = Math.Max(x1, c.x); y0 = Math.Min(y0, c.y); y1 = Math.Max(y1, c.y); }
            w = all.Count > 0 ? x1 - x0 + 1 : 0;
            h = all.Count > 0 ? y1 - y0 + 1 : 0;
            areas = new int[w * h];
            Array.Fill(areas, -1);
            foreach (var kv in all) areas[(kv.Key.y - y0) * w + kv.Key.x - x0] = kv.Value;
        }

        static int Area(int x, int y) => x < x0 || y < y0 || x >= x0 + w || y >= y0 + h ? -1 : areas[(y - y0) * w + x - x0];
        static bool On(int x, int y, int mask) { int a = Area(x, y); return a >= 0 && a != 1 && (mask >> a & 1) != 0; }
        static int CellOf(float v) => (int)Math.Floor(v + 0.5f);

        // The nearest point of the surface to p within maxDistance (a hair inside its cell), searched ring by ring.
        static bool Nearest(Vector3 p, float maxDistance, int mask, out Vector3 at, out int area)
        {
            at = p; area = 0;
            if (w == 0) return false;
            int cx = CellOf(p.x), cy = CellOf(p.y);
            float best = float.MaxValue;
            for (int r = 0; r - 1 < Math.Min(best, maxDistance); r++)
            {
                if (cx - r < x0 && cy - r < y0 && cx + r >= x0 + w && cy + r >= y0 + h) break;
                for (int dx = -r; dx <= r; dx++)
                    for (int dy = -r; dy <= r; dy += Math.Abs(dx) == r || r == 0 ? 1 : 2 * r)
                    {
                        int x = cx + dx, y = cy + dy;
                        if (!On(x, y, mask)) continue;
                        var q = new Vector3(Mathf.Clamp(p.x, x - 0.499f, x + 0.499f), Mathf.Clamp(p.y, y - 0.499f, y + 0.499f), p.z);
                        float d = Vector2.Distance(p, q);
                        if (d <= maxDistance && d < best) { best = d; at = q; area = Area(x, y); }
                    }
            }
            return best < float.MaxValue;
        }

        // How much of the line a->b (0 to 1) lies on the surface from a, cell by cell; through a corner both cells beside it count.
        static float Clear(Vector3 a, Vector3 b, int mask)
        {
            double ax = a.x + 0.5, ay = a.y + 0.5, dx = b.x - a.x, dy = b.y - a.y;
            int x = (int)Math.Floor(ax), y = (int)Math.Floor(ay), ex = (int)Math.Floor(ax + dx), ey = (int)Math.Floor(ay + dy);
            if (!On(x, y, mask)) return 0f;
            int sx = Math.Sign(dx), sy = Math.Sign(dy);
            double step_x = dx != 0 ? Math.Abs(1 / dx) : double.MaxValue, step_y = dy != 0 ? Math.Abs(1 / dy) : double.MaxValue;
            double tx = dx > 0 ? (x + 1 - ax) * step_x : dx < 0 ? (ax - x) * step_x : double.MaxValue;
            double ty = dy > 0 ? (y + 1 - ay) * step_y : dy < 0 ? (ay - y) * step_y : double.MaxValue;
            while (x != ex || y != ey)
            {
                double t = Math.Min(tx, ty);
                if (t > 1) break;
                if (Math.Abs(tx - ty) < 1e-9)
                {
                    if (!On(x + sx, y, mask) || !On(x, y + sy, mask)) return (float)t;
                    x += sx; y += sy; tx += step_x; ty += step_y;
                }
                else if (tx < ty) { x += sx; tx += step_x; }
                else { y += sy; ty += step_y; }
                if (!On(x, y, mask)) return (float)t;
            }
            return 1f;
        }

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            Refresh();
            if (!Nearest(sourcePosition, maxDistance, areaMask, out var at, out int area))
            {
                hit = new NavMeshHit { position = Vector3.one * float.PositiveInfinity, distance = float.PositiveInfinity };
                return false;
            }
            hit = new NavMeshHit { position = at, normal = Vector3.up, distance = Vector2.Distance(sourcePosition, at), mask = 1 << area, hit = true };
            return true;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path) =>
            Plan(sourcePosition, Extent, targetPosition, Extent, areaMask, path);

        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
        {
            Refresh();
            float f = Clear(sourcePosition, targetPosition, areaMask);
            var at = Vector3.Lerp(sourcePosition, targetPosition, f);
            int a = Area(CellOf(at.x), CellOf(at.y));
            hit = new NavMeshHit { position = at, normal = f < 1f ? (Vector3)((Vector2)(sourcePosition - targetPosition)).normalized : Vector3.zero,
                distance = Vector2.Distance(sourcePosition, at), mask = a >= 0 ? 1 << a : 0, hit = f < 1f };
            return f < 1f;
        }

        // A path between the surface's points nearest the ends (each within its reach); false when one has none.
        internal static bool Plan(Vector3 source, float source_reach, Vector3 target, float target_reach, int mask, NavMeshPath path)
        {
            Refresh();
            path.Set(new Vector3[0], NavMeshPathStatus.PathInvalid);
            if (!Nearest(source, source_reach, mask, out var from, out _) || !Nearest(target, target_reach, mask, out var to, out _)) return false;
            if (Clear(from, to, mask) >= 1f) { path.Set(new[] { from, to }, NavMeshPathStatus.PathComplete); return true; }

            // A* over the cells, by index in the box.
            int start = (CellOf(from.y) - y0) * w + CellOf(from.x) - x0, goal = (CellOf(to.y) - y0) * w + CellOf(to.x) - x0;
            var cost = new float[w * h];
            var came = new int[w * h];
            var done = new bool[w * h];
            Array.Fill(cost, float.MaxValue);
            cost[start] = 0f;
            var open = new PriorityQueue<int, float>();
            open.Enqueue(start, Dist(start, goal));
            int best = start;
            while (open.TryDequeue(out int c, out _))
            {
                if (done[c]) continue;
                done[c] = true;
                if (Dist(c, goal) < Dist(best, goal)) best = c;
                if (c == goal) break;
                int cx = c % w + x0, cy = c / w + y0;
                for (int dx = -1; dx <= 1; dx++)
                    for (int dy = -1; dy <= 1; dy++)
                    {
                        if (dx == 0 && dy == 0 || !On(cx + dx, cy + dy, mask) || dx != 0 && dy != 0 && (!On(cx + dx, cy, mask) || !On(cx, cy + dy, mask))) continue;
                        int n = c + dy * w + dx;
                        float g = cost[c] + (dx != 0 && dy != 0 ? 1.4142135f : 1f);
                        if (cost[n] <= g) continue;
                        cost[n] = g;
                        came[n] = c;
                        open.Enqueue(n, g + Dist(n, goal));
                    }
            }

            int bx = best % w + x0, by = best / w + y0;
            var points = new List<Vector3>();
            points.Add(best == goal ? to : new Vector3(Mathf.Clamp(to.x, bx - 0.499f, bx + 0.499f), Mathf.Clamp(to.y, by - 0.499f, by + 0.499f), to.z));
            for (int c = best; c != start; c = came[c])
                if (c != best) points.Add(new Vector3(c % w + x0, c / w + y0, from.z));
            points.Add(from);
            points.Reverse();
            // The corners: from each, on to the farthest point still in a straight line over the surface.
            var corners = new List<Vector3> { from };
            for (int i = 0; i < points.Count - 1;)
            {
                int j = i + 1;
                while (j + 1 < points.Count && Clear(points[i], points[j + 1], mask) >= 1f) j++;
                corners.Add(points[j]);
                i = j;
            }
            path.Set(corners.ToArray(), best == goal ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathPartial);
            return true;
        }

        static float Dist(int a, int b)
        {
            int dx = a % w - b % w, dy = a / w - b / w;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }
    }
}
