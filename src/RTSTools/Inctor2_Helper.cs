using System.Collections.Generic;
using UnityEngine;

namespace RTSTools
{
    /// <summary>
    /// Cell shapes for the map generator. Cells are measured centre to centre.
    /// </summary>
    public static class Inctor2_Helper
    {
        /// <summary>
        /// The cells within radius r of (0,0), row by row.
        /// </summary>
        public static List<Inctor2> GetCircle(int r)
        {
            var list = new List<Inctor2>();
            for (int y = -r; y <= r; y++)
            {
                for (int x = -r; x <= r; x++)
                {
                    if (x * x + y * y <= r * r)
                    {
                        list.Add(new Inctor2(x, y));
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// The cells whose centre lies within width/2 of the segment from a to b (world positions,
        /// tile (x, y) at world (x, y)).
        /// </summary>
        public static List<Inctor2> GetLine(Vector2 a, Vector2 b, float width)
        {
            var list = new List<Inctor2>();
            float half = width / 2f;
            int min_x = Mathf.FloorToInt(Mathf.Min(a.x, b.x) - half);
            int max_x = Mathf.CeilToInt(Mathf.Max(a.x, b.x) + half);
            int min_y = Mathf.FloorToInt(Mathf.Min(a.y, b.y) - half);
            int max_y = Mathf.CeilToInt(Mathf.Max(a.y, b.y) + half);
            Vector2 ab = b - a;
            float len2 = ab.x * ab.x + ab.y * ab.y;
            for (int y = min_y; y <= max_y; y++)
            {
                for (int x = min_x; x <= max_x; x++)
                {
                    Vector2 p = new Vector2(x, y);
                    float t = len2 > 0 ? Mathf.Clamp01(((p.x - a.x) * ab.x + (p.y - a.y) * ab.y) / len2) : 0;
                    Vector2 closest = a + ab * t;
                    float dx = p.x - closest.x;
                    float dy = p.y - closest.y;
                    if (dx * dx + dy * dy <= half * half)
                    {
                        list.Add(new Inctor2(x, y));
                    }
                }
            }
            return list;
        }
    }
}
