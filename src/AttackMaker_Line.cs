/*
 * Draws an attack indicator as a sprite placed at the start point, turned to face the target and
 * stretched to reach it, or clamped to a fixed length.
 */
using UnityEngine;

public class AttackMaker_Line : AttackMarker {

    public SpriteRenderer sr;
    
    public float len = -1f;

    public override void Init ()
    {
    }

    public override void Show(Vector3 from_pos, Vector3 tar_pos)
    {
        base.Show(from_pos,tar_pos);

        if (len > 0) {
            // A positive len keeps the direction but replaces the distance; e.g. len 2 turns a
            // 5-unit aim into 2 units.
            tar_pos = from_pos + (tar_pos - from_pos).normalized * len;
        }

        transform.position = from_pos;
        transform.right = tar_pos - from_pos;
        var size = sr.size;
        size.x = (tar_pos - from_pos).magnitude;
        sr.size = size;
    }
}
