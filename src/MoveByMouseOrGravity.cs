/*
 * Moves a set of transforms by mouse motion. Each frame the mouse delta is added to a bounded
 * target offset, and the applied offset closes 20% of the remaining gap. Every Mover shifts by
 * that step times its own speed. OnDrawGizmos draws the resulting movement range around the child
 * canvas.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MoveByMouseOrGravity : MonoBehaviour
{
    [System.Serializable]
    public class Mover
    {
        public Transform transform;
        /// <summary>
        /// Scales each frame's step, so a higher speed moves farther for the same drag.
        /// </summary>
        public float speed;

        public void Update(Vector2 delta)
        {
            //计算拖动量
            Vector3 pos = transform.position + (Vector3)delta * speed;
            transform.position = pos;
        }
    }

    public float speed;
    /// <summary>
    /// Exclusive limits on the absolute target offset along each axis.
    /// </summary>
    public Vector2 size;
    public List<Mover> movers = new List<Mover>();

    Vector3 last_mouse_position;

    /// <summary>
    /// cur_grand_delta is the offset already applied to the movers; grand_delta is the target it
    /// eases toward.
    /// </summary>
    Vector2 cur_grand_delta = Vector2.zero;
    Vector2 grand_delta = Vector2.zero;

    private void OnEnable()
    {
        // Resets the reference point so the first frame after enabling sees no jump.
        last_mouse_position = Input.mousePosition;
    }

    private void Update()
    {
        Vector2 diff = Vector2.zero;
        // Screen pixel delta scaled by speed / 1000, e.g. 50 px with speed 2 gives 0.1.
        diff += (Vector2)(Input.mousePosition - last_mouse_position) * speed * 0.001f;
        last_mouse_position = Input.mousePosition;

        Vector2 tar_drag = grand_delta + diff;
        // A move that would leave the limits on either axis is dropped whole rather than clamped,
        // so the target stays where it was.
        if (Mathf.Abs(tar_drag.x) < size.x && Mathf.Abs(tar_drag.y) < size.y) 
            grand_delta = tar_drag;

        // Each frame moves 20% of the remaining gap, e.g. a gap of 1.0 moves 0.2 and then 0.16, so
        // the easing depends on frame rate.
        Vector2 cur_drag = Vector2.Lerp(cur_grand_delta, grand_delta, 0.2f)- cur_grand_delta;
        foreach (Mover m in movers)
            m.Update(cur_drag);
        cur_grand_delta += cur_drag;
    }

    private void OnDrawGizmos()
    {
        Canvas canvas = GetComponentInChildren<Canvas>();
        
        if (canvas == null)
            return;

        RectTransform main = canvas.GetComponent<RectTransform>();

        Gizmos.matrix = main.localToWorldMatrix;

        // Range boxes use the slowest and fastest mover speed times the global speed, and are
        // skipped when that speed is not positive.
        float max_speed = 0f, min_speed = float.MaxValue;

        foreach (Mover mt in movers)
        {
            max_speed = Mathf.Max(max_speed, mt.speed);
            min_speed = Mathf.Min(min_speed, mt.speed);
        }

        min_speed *= speed;
        max_speed *= speed;

        Vector2 rpt_size = main.rect.size;

        Gizmos.color = Color.green;
        if (max_speed > 0)
            Gizmos.DrawWireCube(Vector3.zero, size * max_speed * 200 + rpt_size );
        if (min_speed > 0)
            Gizmos.DrawWireCube(Vector3.zero, size * min_speed * 200 + rpt_size);
        // The red boxes repeat those sizes with the canvas height swapped for a 4:3 height taken
        // from its width.
        rpt_size.y = rpt_size.x * 3/4;

        Gizmos.color = Color.red;
        if (max_speed > 0)
            Gizmos.DrawWireCube(Vector3.zero, size * max_speed *200 + rpt_size );
        if (min_speed > 0)
            Gizmos.DrawWireCube(Vector3.zero, size * min_speed * 200 + rpt_size);
    }
}
