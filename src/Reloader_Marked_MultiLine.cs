/*
 * Shows three line markers from the unit, one straight at the battle target and two turned 30
 * degrees to either side, then fires along all three at once. Attack stores the three end points
 * in marker order. Trigger reads them back by index and hides each marker after firing.
 * OnMarkerCreate must build the three markers before Attack, because ShowLine indexes them
 * directly.
 */
using System.Collections.Generic;
using UnityEngine;

//reloader
public class Reloader_Marked_MultiLine : Reloader_Marked
{
    private List<Vector3> list_target_wpos = new List<Vector3>();
    private List<AttackMaker_Line> list_marker = new List<AttackMaker_Line>();

    public override void Attack()
    {
        base.Attack();
        list_target_wpos.Clear();

        // The direction is flattened to the XY plane so the rotations below spin only around the Z
        // axis.
        Vector3 dir = wpai.unit.unit_ai.battle_target.transform.position - wpai.unit.transform.position;
        dir.z = 0;

        // The side points are as far from the unit as the target is. With the target 10 units
        // straight ahead, they sit 10 units away at plus and minus 30 degrees.
        Vector3 dirl = Quaternion.AngleAxis(30, Vector3.forward) * dir;
        Vector3 dirr = Quaternion.AngleAxis(-30, Vector3.forward) * dir;
        // Indices 0, 1 and 2 give counterclockwise, centre and clockwise, and each ShowLine
        // appends its point in that same order.
        ShowLine(wpai.unit.transform.position + dirl, 0);
        ShowLine(wpai.unit.unit_ai.battle_target.transform.position, 1);
        ShowLine(wpai.unit.transform.position + dirr, 2);
    }

    private void ShowLine(Vector3 tar_pos,int i)
    {
        tar_pos.z = 0;
        list_target_wpos.Add(tar_pos);
        // The Vector2 round trip drops the unit's z, so the line starts and ends on the same
        // plane.
        list_marker[i].Show((Vector3)(Vector2)wpai.unit.transform.position, tar_pos);
    }

    public override void Trigger()
    {
        wpai.unit.EVENT_TRIGGER?.Invoke();
        // Unlike the circle variant, all three shots go out in this single call with no delay
        // between them.
        for (int i = 0; i < list_marker.Count; i++)
        {
            //update gp
            if (UPDATE_GP_WHEN_TRIGGER)
            {
                UpdateGunPoint(attacking_setting);
            }

            wp_data.sd.TriggerAt(wpai.unit, list_target_wpos[i], active_gun_tf.position, null);
            list_marker[i].gameObject.SetActive(false);
        }
    }

    protected override void OnMarkerCreate()
    {
        base.OnMarkerCreate();
        // Fixed at three to match the three ShowLine calls in Attack.
        for (int i = 0; i < 3; i++)
        {
            AttackMaker_Line marker2 = CreateLineMarker();
            list_marker.Add(marker2);
        }
    }

    protected override void OnMarkerFlicker()
    {
        foreach (var item in list_marker)
        {
            item.Fliker();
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
