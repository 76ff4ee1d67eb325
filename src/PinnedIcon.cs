/*
 * Screen-edge marker for a world position. Each LateUpdate it sits on the target when the target
 * is inside an inset screen rectangle; otherwise it clamps to where the line from camera centre to
 * target crosses that rectangle's edge. The sprite shows only while clamped.
 */
using DG.Tweening;
using UnityEngine;

//如果在屏幕上 就隐藏起来 并且每帧调整位置


public class PinnedIcon : MonoBehaviour
{
    public bool follow_parent;

    public bool dynamic_pos = true;
    public Vector2 screen_offer;

    protected bool InScreen;
    public SpriteRenderer sr;

    Vector3 wpos; // 要找的位置

    public void FollowPos(Vector3 pos_, bool jump = false)
    {
        wpos = pos_;
        if (jump)
            transform.position = wpos;
    }



    public virtual void LateUpdate()
    {
        if (follow_parent)
            wpos = transform.parent.position;

        UpdatePos(wpos);
    }

    private void UpdatePos(Vector3 pos)
    {
        if (!dynamic_pos)
            return;


        var radius = Camera.main.orthographicSize;
        var dir = Camera.main.transform.position - pos; // 指向 屏幕中心的 dir...
        var target_dit = dir;

        // Inset half-height, signed toward the target; target_dit1 stretches dir until its y
        // reaches that edge, and target_dit2 does the same for the inset half-width.
        var rad1 = radius - radius * screen_offer.y;
        rad1 *= Mathf.Sign(dir.y);
        var target_dit1 = dir.y == 0 ? Vector3.zero : dir * (rad1 / dir.y);

        var rad2 = radius * ((float)Screen.width / Screen.height) - radius * screen_offer.x;
        rad2 *= Mathf.Sign(dir.x);
        var target_dit2 = dir.x == 0 ? Vector3.zero : dir * (rad2 / dir.x);


        InScreen = false;

        // Example: size 5, 16:9, offsets 0.1 give edges 4.5 and about 8.39; for dir (-16, 2) the
        // side edge is hit first, so the icon sits about 8.39 right and 1.05 down from centre.
        if (dir.sqrMagnitude < target_dit1.sqrMagnitude) //在矩形内
        {
            if (dir.sqrMagnitude < target_dit2.sqrMagnitude)//在两个矩形的交集内
            {
                target_dit = dir;
                InScreen = true;
            }
            else // 在垂直矩形内
            {
                target_dit = target_dit2;
            }
        }
        else if (target_dit1.sqrMagnitude < target_dit2.sqrMagnitude)
        {
            target_dit = target_dit1;
        }
        else
        {
            target_dit = target_dit2;
        }

        var final_pos = Camera.main.transform.position - target_dit;

        sr.enabled = !InScreen;


        transform.position = final_pos;
    }

}
