/*
 * Pooled settings holder for one line effect: effect names for the source, end and hit points,
 * backswing animation options, lightning shape values and the LineRenderer to draw with. Reuse
 * shows it and fires the show trigger, and release hides it.
 */
using UnityEngine;

public class Line_RES : PoolItem
{
    [Header("源点特效")] public string vfx_start;

    [Header("端点特效")] public string vfx_end;

    [Header("击中特效")] public string vfx_hit;

    [Header("播放backswing动画")] public bool play_end_ani;

    [Header("backswing动画时常")] public float end_ani_time;

    /// <summary>
    /// Shock copies this into Generations. GenerateLightningBolt draws nothing above 8, which
    /// matches this range.
    /// </summary>
    [Header("闪电: 分段数")]
    [Range(0, 8)]
    public int lt_segements = 4;

    [Header("闪电: 混乱度(0~1)")]
    [Range(0.0f, 1.0f)]
    public float lt_chaos = 0.15f;

    public LineRenderer lr;

    public override void ReInit()
    {
        base.ReInit();
        gameObject.SetActive(true);
        GetComponentInChildren<Animator>()?.SetTrigger("show");
    }

    public override void Release()
    {
        base.Release();
        gameObject.SetActive(false);
    }
}
