/*
 * Chains lightning from the action's target through at most jump_num hops. Each hop picks the
 * nearest unchained unit within jump_range of the last link, then plays the hit effect and applies
 * base damage. Drawing joins the from-to bolt and one bolt per consecutive target pair into a
 * single line.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     天雷鬼的电流（复数跳跃，断开伤害一次）
/// </summary>
public class Link : Shock
{
    /// <summary>
    /// Chain in hop order, starting with action.target.
    /// </summary>
    public List<STG_Unit> targets = new List<STG_Unit>();
    protected List<KeyValuePair<Vector3, Vector3>> temp_segments = new List<KeyValuePair<Vector3, Vector3>>();

    public override void Launch()
    {
        base.Launch();
        // 伤害
        if (action.target != null)
        {
            targets.Add(action.target);
            var cols = new Collider2D[50];
            // Each pass appends one unit or stops, so when the list starts empty, targets[i] is
            // the newest link and i=0 is action.target.
            for (var i = 0; i < jump_num; i++)
            {
                var num = Physics2D.OverlapCircleNonAlloc(targets[i].GetBodyCenter(), jump_range, cols,
                    ConstData.GetLayerMask(action.wp_data.target_fraction_final));
                if (num <= 0)
                    break;
                STG_Unit nearest = null;
                var nearest_dis = float.MaxValue;
                for (var k = 0; k < num; k++)
                {
                    var dis = Vector3.Distance(targets[i].transform.position, cols[k].transform.position);
                    if (dis < jump_range && dis < nearest_dis)
                    {
                        var unit = cols[k].GetComponent<STG_Unit>();
                        // Units already chained are skipped, so no unit is jumped to twice.
                        if (!targets.Contains(unit))
                        {
                            nearest_dis = dis;
                            nearest = unit;
                        }
                    }
                }

                if (nearest == null)
                    break;
                targets.Add(nearest);
                if (res.vfx_hit != "")
                    VEffect.CreateAtPos(res.vfx_hit, nearest.GetBodyCenter());

                // Damage travels from the previous link's body center to the new unit's body
                // center.
                action.sd.Next(action,
                    action.attacker,
                    nearest,
                    targets[i].GetBodyCenter(),
                    nearest.GetBodyCenter(),
                    action.base_damage);
            }
        }


        RenderLine();
    }

    protected override void Trigger()
    {
        orthographic = Camera.main != null && Camera.main.orthographic;
        startIndex = 0;
        GenerateLightningBolt(from, to, Generations);
        // GenerateLightningBolt leaves startIndex at its last generation, so this copies only the
        // finest segments, for example 16 when Generations is 4.
        temp_segments.AddRange(segments.GetRange(startIndex, segments.Count - startIndex));

        if (targets.Count > 0)
        {
            for (var i = 1; i < targets.Count; i++)
            {
                // Subdivision starts from the newly added segment and ignores segments left by
                // earlier bolts.
                startIndex = segments.Count;
                GenerateLightningBolt(targets[i - 1].GetBodyCenter(),
                    targets[i].GetBodyCenter(),
                    Generations);
                temp_segments.AddRange(segments.GetRange(startIndex, segments.Count - startIndex));
            }
        }

        startIndex = 0;

        // With startIndex back at 0, UpdateLineRenderer draws every collected segment: three
        // targets at Generations 4 give 3×16=48 segments and 49 positions.
        segments.Clear();
        segments.AddRange(temp_segments);
        temp_segments.Clear();
        UpdateLineRenderer();
    }
}
