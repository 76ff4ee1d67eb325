/*
 * Manages the look and sound pieces of a pooled projectile: trail, smoke, head, animations and the
 * names of the hit effect and hit sound. The projectile class calls ReInit to restore every piece
 * on reuse, Reset to only clear the trail and restart the smoke, and StartRelease to hide the head
 * and stop the smoke once it hits.
 */
using UnityEngine;

public class PJT_RES : PoolItem
{
    [Header("击中触发vfx的效果")]
    public string vfx_hit;

    [Header("延迟释放时间")]
    public float release_delay;

    [Header("是否面向目标")]
    public bool face_enemy;

    [Header("自传速度 度/秒")]
    public float auto_rotate_speed = 0;

    [Header("子弹头，击中时隐藏")]
    public Transform HEAD;

    [Header("重置时Clear")]
    public TrailRenderer TRAIL;

    [Header("尾烟，击中调Stop")]
    public ParticleSystem PS_TRAIL;

    [Header("动画，初始重置")]
    public Animator ANI;
    public Animation ANIM;

    [Header("击中音效")]
    public string sfx_hit;

    [HideInInspector]
    public CircleCollider2D col;

    [HideInInspector]
    public Rigidbody2D rb;

    public override void ReInit()
    {
        base.ReInit();
        // Clearing drops the trail points left from the last flight, so no streak is drawn back to
        // where the object was pooled.
        if (TRAIL) TRAIL.Clear();
        if (PS_TRAIL) PS_TRAIL.Play();
        if (HEAD) HEAD.gameObject.SetActive(true);
        if (ANI) ANI.Rebind();
        if (ANIM) ANIM.Play();
    }

    internal void Reset() //复用时调用
    {
        // Lighter than ReInit: it leaves the head, Animator and Animation as they are.
        if (TRAIL) TRAIL.Clear();
        if (PS_TRAIL) PS_TRAIL.Play();
    }

    internal void StartRelease()
    {
        if (HEAD) HEAD.gameObject.SetActive(false);

        //尾烟
        if (PS_TRAIL) PS_TRAIL.Stop();
    }
}
