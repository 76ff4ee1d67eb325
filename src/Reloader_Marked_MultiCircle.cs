/*
 * Marks several circular spots around the battle target one after another, then fires the weapon
 * at each marked spot in the same order. The number of spots is mul_trigger plus one;
 * OnMarkerCreate builds that many markers, Attack starts a coroutine that places them 0.2 s apart,
 * and proc_Trigger walks the markers by index, firing at the position stored at the same index.
 * The position list and the marker list are paired by index, so markers must exist before Attack
 * runs. OnMarkerDie destroys the markers and stops all coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//reloader
public class Reloader_Marked_MultiCircle : Reloader_Marked
{
    /// <summary>
    /// Filled by proc_AttackSetTargets in marker order; index i is the spot shown by
    /// list_marker[i].
    /// </summary>
    private List<Vector3> list_target_wpos = new List<Vector3>();
    private List<AttackMarker> list_marker = new List<AttackMarker>();

    public override void Attack()
    {
        base.Attack();
        // Cleared before the coroutine refills it, so positions from the previous attack are never
        // reused.
        list_target_wpos.Clear();
        StartCoroutine(proc_AttackSetTargets());
    }

    private IEnumerator proc_AttackSetTargets()
    {
        // The float is truncated before adding one: mul_trigger 2 gives 3 spots, 1.9 gives 2. This
        // must match the count used in OnMarkerCreate or list_marker[i] runs out of range.
        int repeat = (int)wp_data.mul_trigger.value + 1;
        var points = ConstData.GenerateEvenlyPoints(wpai.unit.unit_ai.battle_target.transform.position, repeat, RD_OFFSET, 0f);
        for (int i = 0; i < repeat; i++)
        {
            list_target_wpos.Add(points[i]);
            list_marker[i].Show(Vector3.zero, points[i]);
            // Staggers the spots so they appear one by one, 0.2 s apart.
            yield return new WaitForSeconds(0.2f);
        }
    }

    protected override IEnumerator proc_Trigger()
    {
        for (int i = 0; i < list_marker.Count; i++)
        {
            //update gp
            if (UPDATE_GP_WHEN_TRIGGER)
            {
                UpdateGunPoint(attacking_setting);
            }

            Trigger();
            // Fires at the stored spot from the gun's current position, so the shot origin follows
            // any gun point update made just above.
            wp_data.sd.TriggerAt(wpai.unit, list_target_wpos[i], active_gun_tf.position, null);
            list_marker[i].gameObject.SetActive(false);
            yield return new WaitForSeconds(0.2f);
        }
    }

    public override void Trigger()
    {
        wpai.unit.EVENT_TRIGGER?.Invoke();
    }

    protected override void OnMarkerCreate()
    {
        base.OnMarkerCreate();
        int repeat = (int)wp_data.mul_trigger.value + 1;
        for (int i = 0; i < repeat; i++)
        {
            AttackMarker marker2 = CreateCircleMarker();
            list_marker.Add(marker2);
        }
    }

    protected override void OnMarkerFlicker()
    {
        StartCoroutine(proc_Flicker());
    }

    private IEnumerator proc_Flicker()
    {
        foreach (var item in list_marker)
        {
            item.Fliker();
            yield return new WaitForSeconds(0.2f);
        }
    }

    protected override void OnMarkerDie()
    {
        base.OnMarkerDie();
        foreach (var item in list_marker)
        {
            Destroy(item.gameObject);
        }
        list_marker.Clear();
        // Stops proc_AttackSetTargets and proc_Flicker, which would otherwise keep indexing the
        // now-empty marker list.
        StopAllCoroutines();
    }

    public override void AttackEnd()
    {
        base.AttackEnd();
        foreach (var item in list_marker)
        {
            item.gameObject.SetActive(false);
        }
    }
}
