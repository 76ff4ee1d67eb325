/*
 * Helpers for 2D game logic: screen and camera-view visibility tests, random splitting of a value,
 * bounds lookups, reflected property reads and a fan of 2D raycasts for sector detection.
 * WritablePair is a mutable key/value holder.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;

namespace RTSTools
{
    public class WritablePair<A, B>
    {
        public A key;
        public B value;

        public WritablePair(A a, B b)
        {
            key = a;
            value = b;
        }
    }

    internal static class Library
    {
        public static bool IsUnitInScreen(STG_Unit unit)
        {
            Vector2 min = Camera.main.ScreenToWorldPoint(Vector2.zero);
            Vector2 max = Camera.main.ScreenToWorldPoint(new Vector2(Camera.main.pixelWidth, Camera.main.pixelHeight));
            Vector2 pos = unit.gameObject.transform.position;
            // The bounds come from the screen's bottom-left and top-right corners mapped to world
            // space, and the tests are strict, so a unit exactly on an edge counts as outside.
            if (pos.x > min.x && pos.y > min.y && pos.x < max.x && pos.y < max.y)
            {
                return true;
            }

            return false;
        }

        public static bool IsPointInView(Vector3 wpos)
        {
            var cam = Camera.main.transform;
            Vector2 pt = Camera.main.WorldToViewportPoint(wpos);
            Vector3 v1 = (wpos - cam.position).normalized;
            // WorldToViewportPoint can also give in-range x and y for points behind the camera, so
            // the dot product with cam.forward rejects those; viewport edges count as inside.
            if (Vector3.Dot(cam.forward, v1) > 0f && pt.x >= 0f && pt.x <= 1f && pt.y >= 0f && pt.y <= 1f)
                return true;
            return false;
        }

        /// <summary>
        /// Draws split_num uniform values in [0, parent_value], sorts them and returns the gaps
        /// between consecutive draws, counting from 0, so the parts sum to the largest draw.
        /// Example: parent 10 with draws 7, 2, 5 sorts to 2, 5, 7 and gives parts 2, 3, 2.
        /// split_num must be at least 1, because rel[0] is always written.
        /// </summary>
        public static float[] RandomSplit(float parent_value, int split_num)
        {
            float[] rnds = new float[split_num];
            for (int i = 0; i < rnds.Length; i++)
                rnds[i] = UnityEngine.Random.value * parent_value;
            Array.Sort(rnds);
            float[] rel = new float[split_num];
            rel[0] = rnds[0];
            for (int i = 1; i < split_num; i++)
                rel[i] = rnds[i] - rnds[i - 1];
            return rel;
        }

        public static bool Contains(this Bounds[] bounds, Vector3 pos)
        {
            if (bounds == null || bounds.Length == 0)
                return false;
            foreach (var bound in bounds)
            {
                if (bound.Contains(pos))
                    return true;
            }

            return false;
        }

        public static T GetProperty<T>(object parent, string property_name)
        {
            if (parent == null || string.IsNullOrEmpty(property_name))
            {
                return default;
            }

            PropertyInfo property = parent.GetType().GetProperty(property_name);
            if (property == null)
            {
                return default;
            }

            // Only public properties are found by name, and the cast throws if the value is not a
            // T.
            return (T)property.GetValue(parent);
        }

        public static Collider2D[] SecotrRaycast2D(Vector2 pos, Vector2 dir, float range, float angle, LayerMask mask)
        {
            List<Collider2D> colliders = new List<Collider2D>();

            // The ray count grows with range and angle: range 5 and angle 30 give floor(15) + 1 =
            // 16 rays. They start at -angle/2, each is turned angle/num from the last, and hits
            // are kept once per collider.
            int num = Mathf.FloorToInt(range * angle / 10f) + 1;
            dir = Rotate(dir, -angle / 2);
            for (int i = 0; i < num; i++)
            {
                RaycastHit2D[] results = Physics2D.RaycastAll(pos, dir, range, (int)mask); // 进行射线投射检测
                dir = Rotate(dir, angle / num);
                foreach (RaycastHit2D result in results)
                {
                    if (!colliders.Contains(result.collider))
                    {
                        colliders.Add(result.collider);
                    }
                }
            }

            return colliders.ToArray();
        }

        //旋转向量
        public static Vector2 Rotate(Vector2 source, float angle)
        {
            Vector2 result;
            result = new Vector2();

            // Angle is in degrees and a positive angle turns clockwise, e.g. (1, 0) by 90 gives
            // (0, -1), so the sweep above starts counterclockwise of dir and steps clockwise.
            float sin = Mathf.Sin(Mathf.PI * angle / 180);
            float cos = Mathf.Cos(Mathf.PI * angle / 180);

            result.x = source.x * cos + source.y * sin;
            result.y = source.x * (-sin) + source.y * cos;

            return result;
        }
    }
}
