/*
 * Draws a red sector outline in the XY plane: two radius lines and an arc made of straight
 * segments. The first overload aims the sector along a direction vector and walks the arc with a
 * turning chord. The other two aim it start_angle degrees from Vector3.up, one through Gizmos and
 * one through Debug.DrawLine lines that last 0.1 s.
 */
using UnityEngine;
#pragma warning disable 649

namespace RTSTools
{
    class GizmosTools
    {
        public static void GizmosDrawSector2D(Vector3 center, Vector3 direction, float radius, float angle)
        {
            Gizmos.color = Color.red;
            // sDir and eDir are the two edges, angle/2 either side of direction; Euler about Z
            // turns counterclockwise for positive degrees.
            Vector3 sDir = Quaternion.Euler(0, 0, angle / 2) * direction;
            sDir = sDir.normalized * radius;

            Vector3 eDir = Quaternion.Euler(0, 0, -angle / 2) * direction;
            eDir = eDir.normalized * radius;

            Gizmos.DrawLine(center, center + sDir);
            Gizmos.DrawLine(center, center + eDir);

            // The cast binds before the division, so 90.0 gives 9 + 2 = 11 segments and 45.7 gives
            // 4 + 2 = 6. For 90° item_angle is 9° and arcLen is the chord 2r·sin(4.5°).
            int segment = (int)angle / 10 + 2;
            float item_angle = angle / (segment - 1);
            float arcLen = 2 * radius * Mathf.Sin(item_angle / 360 * Mathf.PI);

            Vector3 D = center + eDir;
            Vector3 vector_temp = Quaternion.Euler(0, 0, 90) * eDir;
            Vector3 arc = vector_temp.normalized * arcLen;

            // Starts at the eDir end, heading along the tangent toward sDir. The first and last
            // steps are half chords and the rest are full chords, and the heading turns item_angle
            // after each step.
            for (int i = 0; i < segment; i++)
            {
                if (i == 0 || i == segment - 1)
                {
                    Gizmos.DrawLine(D, D + arc / 2);
                    D += arc / 2;
                }
                else
                {
                    Gizmos.DrawLine(D, D + arc);
                    D += arc;
                }

                arc = Quaternion.Euler(0, 0, item_angle) * arc;
            }
        }

        public static void GizmosDrawSector2D(Vector3 center, float start_angle, float radius, float angle)
        {
            Gizmos.color = Color.red;
            Vector3 sDir = Quaternion.Euler(0, 0, start_angle + angle / 2) * Vector3.up;
            sDir = sDir.normalized * radius;

            Vector3 eDir = Quaternion.Euler(0, 0, start_angle - angle / 2) * Vector3.up;
            eDir = eDir.normalized * radius;

            Gizmos.DrawLine(center, center + sDir);
            Gizmos.DrawLine(center, center + eDir);

            int segment = (int)angle / 10 + 2;
            // Here the step is angle / segment, so 90° gives 11 steps of about 8.18°, run from the
            // sDir end (i = 0) to the eDir end (i = segment).
            float item_angle = angle / segment;

            Vector3 D = center + sDir;

            for (int i = 0; i <= segment; i++)
            {
                // Putting the negated angle into sin for x and cos for y matches Euler about Z, so
                // i = 0 lands on center + sDir.
                float Angle = (item_angle * i - start_angle - angle / 2) * Mathf.Deg2Rad;
                Vector3 arc = new Vector3(Mathf.Sin(Angle) * radius, Mathf.Cos(Angle) * radius, 0f);
                Gizmos.DrawLine(D, center + arc);
                D = center + arc;
            }
        }

        public static void DebugDrawSector2D(Vector3 center, float start_angle, float radius, float angle)
        {
            Vector3 sDir = Quaternion.Euler(0, 0, start_angle + angle / 2) * Vector3.up;
            sDir = sDir.normalized * radius;

            Vector3 eDir = Quaternion.Euler(0, 0, start_angle - angle / 2) * Vector3.up;
            eDir = eDir.normalized * radius;

            Debug.DrawLine(center, center + sDir, Color.red, 0.1f);
            Debug.DrawLine(center, center + eDir, Color.red, 0.1f);

            int segment = (int)angle / 10 + 2;
            float item_angle = angle / segment;

            Vector3 D = center + sDir;

            for (int i = 0; i <= segment; i++)
            {
                float Angle = (item_angle * i - start_angle - angle / 2) * Mathf.Deg2Rad;
                Vector3 arc = new Vector3(Mathf.Sin(Angle) * radius, Mathf.Cos(Angle) * radius, 0f);
                Debug.DrawLine(D, center + arc, Color.red, 0.1f);
                D = center + arc;
            }
        }
    }
}
