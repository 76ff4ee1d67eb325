/*
 * Keeps up to smn_num units of the "unit" template alive around the host. While below that cap, it
 * creates one unit on the player side every smn_interval seconds, optionally stationing each one.
 * The host's sp bar shows live summons against the cap.
 */
using UnityEngine;
using System.Collections.Generic;

public class Effect_UNIT_SMN_UNITS : UnitEffect
{
    private string unit_template;
    private int max_num;
    private float interval;
    private bool unit_station;

    private float timer;

    public override void OnStart()
    {
        base.OnStart();
        unit_template = sd.main.GetAsString("unit");
        // Both numeric settings come from the host's command. The int cast truncates the interval
        // to whole seconds; for example, 2.7 becomes 2.
        max_num = (int)target.cmd.Get<float>("smn_num").value;
        interval = (int)target.cmd.Get<float>("smn_interval").value;
        unit_station = target.cmd.Get<bool>("unit_station").value;
    }

    private List<STG_Unit> smn_units = new List<STG_Unit>();
    public override void OnUpdate()
    {
        base.OnUpdate();

        //移除死亡的
        for (int i = smn_units.Count - 1; i >= 0; i--)
        {
            // Walking backwards lets RemoveAt drop entries without skipping the next one.
            var u = smn_units[i];
            if (u == null || u.dead)
            {
                smn_units.RemoveAt(i);
            }
        }

        target.sp_value_max = max_num;
        target.sp_value = smn_units.Count;

        if (smn_units.Count >= max_num) return;

        timer += STG.game_delta_time;
        if (timer >= interval)
        {
            timer -= interval;

            //偏移一点位置出生
            Vector3 pos = target.transform.position + (Vector3)Random.insideUnitCircle.normalized * 1f;
            var u = STG.self.CreateUnitFromSD(unit_template, pos, Fraction.PLAYER);
            if (unit_station)
            {
                u.SetAsStationed();
            }

            //加入单位集合
            smn_units.Add(u);
        }

    }

}
