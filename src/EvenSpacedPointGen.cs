/*
 * Spreads points apart by repeated repulsion: each constructor seeds points and then runs
 * UpdatePoints a fixed number of times, and callers read the result from points. points_old holds
 * the previous pass's positions, so every point moves from the same snapshot. Entries past
 * points.Count are fixed obstacles that push but never move.
 */
using System.Collections.Generic;
using UnityEngine;

public class EvenSpacedPointGen
{
    public float min_distance = 1;
    public Vector2 size = Vector2.zero;
    public List<Vector2> points = new List<Vector2>();

    /// <summary>
    /// Its first entries are overwritten at the start of each UpdatePoints, so only its length and
    /// any trailing avoid positions matter.
    /// </summary>
    List<Vector2> points_old = new List<Vector2>();

    public EvenSpacedPointGen(Vector2 center, float range, int num, float _min_distance = 1, int iterate_num = 4)
    {
        min_distance = _min_distance;
        points = new List<Vector2>();
        points_old = new List<Vector2>();

        for (int i = 0; i < num; i++)
        {
            points.Add(UnityEngine.Random.insideUnitCircle * range + center);
            points_old.Add(UnityEngine.Random.insideUnitCircle * range + center);
        }


        for (int i = 0; i < iterate_num; i++)
        {
            UpdatePoints();
        }
    }
    /// <summary>
    /// Keeps the field's min_distance of 1 and runs two passes on the given positions.
    /// </summary>
    public EvenSpacedPointGen(List<Vector2> poses)
    {
        points = new List<Vector2>();
        points_old = new List<Vector2>();
        points.AddRange(poses);
        points_old.AddRange(poses);

        int iterate_num = 2;
        for (int i = 0; i < iterate_num; i++)
        {
            UpdatePoints();
        }
    }
    public EvenSpacedPointGen(float range, int num, Vector2 size, float min_dis = 1, int iterate_num = 4, params Vector2[] avoids)
    {
        min_distance = min_dis;
        points = new List<Vector2>();
        points_old = new List<Vector2>();
        this.size = size;

        for (int i = 0; i < num; i++)
        {
            points.Add(UnityEngine.Random.insideUnitCircle * range);
            points_old.Add(UnityEngine.Random.insideUnitCircle * range);
        }

        // Avoid positions sit past points.Count, where UpdatePoints reads them but never copies over them.
        points_old.AddRange(avoids);

        for (int i = 0; i < iterate_num; i++)
        {
            UpdatePoints();
        }
    }

    public void UpdatePoints()
    {

        for (int i = 0; i < points.Count; i++)
        {
            points_old[i] = points[i];
        }

        for (int i = 0; i < points.Count; i++)
        {
            var sum = Vector2.zero;
            for (int j = 0; j < points_old.Count; j++)
            {
                if (i != j)
                {
                    Vector2 dir;
                    // Coincident points get a random direction, because a zero vector would never
                    // separate them.
                    if (points_old[i] == points_old[j])
                    {
                        dir = UnityEngine.Random.insideUnitCircle;
                    }
                    else
                    {
                        dir = points_old[i] - points_old[j];
                    }

                    // Linear falloff: within min_distance the push is dir times (1 - distance /
                    // min_distance), and beyond it there is none. With min_distance 1, two points
                    // 0.5 apart each move 0.25 away from the other.
                    float dis = 1 - dir.magnitude / min_distance;
                    
                    if (dis > 0)
                    {
                        sum += dir * dis;
                    }
                }
            }
            points[i] += sum;
            
            // A nonzero size clamps each point to the box from -size to size around the origin,
            // matching the size constructor, which seeds points around the origin.
            if (size != Vector2.zero)
            {
                var _temp = points[i];
                _temp.x = Mathf.Clamp(points[i].x, -size.x, size.x);
                _temp.y = Mathf.Clamp(points[i].y, -size.y, size.y);

                points[i] = _temp;
            }
        }
    }
}
