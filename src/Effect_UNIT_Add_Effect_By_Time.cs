/*
 * Once per second, counts how many consecutive checks each nearby enemy troop has stayed within
 * radius of the carrier and shows that count as a bar. Once the count exceeds time, the troop
 * receives the buff effect. Troops that leave range lose their count and bar, and OnEnd removes
 * any bars still shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

[xc.ExportCSLua]
public class Effect_UNIT_Add_Effect_By_Time : UnitEffect
{
    /// <summary>
    /// Holds the number of checks each troop has been in range. An entry is dropped when the troop
    /// leaves range, dies, or receives the buff.
    /// </summary>
    private Dictionary<STG_Unit, float> dic_timer = new Dictionary<STG_Unit, float>();
    List<STG_Unit> list_temp = new List<STG_Unit>();

    float radius;
    float time;
    string buff;
    public override void OnStart()
    {
        base.OnStart();
        radius = sd.main.GetAsFloat("radius");
        time = sd.main.GetAsFloat("time");
        buff = sd.main.GetAsString("buff");
        SDBase<SD_Effect>.Has(buff);
    }

    float tick;
    public override void OnUpdate()
    {
        base.OnUpdate();
        tick += STG.game_delta_time;
        if(tick >= 1)
        {
            tick -= 1;
            CheckNear();
        }
    }

    private readonly Color BAR_COLOR = new Color(0.8f, 0.0f, 0.8f); 
    const string BAR_NAME = "BUG_MIND";
    public void CheckNear()
    {
        ConstData.GetNearUnitsNoAlloc(list_temp,target.transform.position,radius,ConstData.ReverseFraction(target.fraction));
        foreach (STG_Unit u in list_temp)
        {
            if(u == STG.self.hero_unit)
            {
                continue;
            }
            if(u.sd.unit_type != UNIT_TYPE.TROOP)
            {
                continue;
            }

            if(dic_timer.ContainsKey(u))
            {
                // The count grows by one per check, matching the one-second tick. With time 5, the
                // bar reads 0.2, 0.4 and so on, and the buff lands on the sixth check, because 6 >
                // 5.
                dic_timer[u] += 1;
            }
            else
            {
                dic_timer.Add(u, 1);
            }
            u.hpbar.SetBar(BAR_NAME, dic_timer[u] / time, BAR_COLOR, "");
            u.EVENT_DieEnd += (STG_Unit dead_unit) =>
            {
                dic_timer.Remove(dead_unit);
                dead_unit.hpbar.RemoveBar(BAR_NAME);
            };
        }
        // ToArray copies the keys, so entries can be removed while looping.
        foreach (STG_Unit k in dic_timer.Keys.ToArray())
        {
            // A troop missing from this check's list starts again from zero the next time it comes
            // in range.
            if(!list_temp.Contains(k))
            {
                dic_timer.Remove(k);
                k.hpbar.RemoveBar(BAR_NAME);
                continue;
            }
            if(dic_timer[k] > time)
            {
                dic_timer.Remove(k);
                k.hpbar.RemoveBar(BAR_NAME);
                k.effect_host.AddUnitEffect(SDBase<SD_Effect>.dic[buff],target);
            }
        }
    }

    public override void OnEnd()
    {
        base.OnEnd();
        foreach(STG_Unit u in dic_timer.Keys)
        {
            u.hpbar.RemoveBar(BAR_NAME);
        }
    }
}
