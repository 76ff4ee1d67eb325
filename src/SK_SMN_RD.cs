/*
 * Skill that picks one entry of the common list named in its data, with every entry weighted 1. It
 * spawns that entry's unit as stationed through the callback of DoUnitCreateFX, at the position
 * the callback passes.
 */
using System.Collections.Generic;
using UnityEngine;

public class SK_SMN_RD : Skill
{


    public override void Trigger(Vector3 wpos)
    {
        base.Trigger(wpos);

        string _common = sd_skill.main.GetAsString("common", "");

        List<SD_Common> lscd_items = SD_Common.dic[_common].list_items;
        WeightedList<SD_Common> wlist = new WeightedList<SD_Common>();
        foreach (SD_Common scd in lscd_items)
        {
            wlist.Add(scd, 1);
        }

        SD_Common get_item = wlist.Get();

        //地鼠出現的特效
        STG.self.DoUnitCreateFX(wpos,(Vector2 pos)=>
        {
            STG.self.CreateUnitFromSD(get_item.value_unit, pos).SetAsStationed();
        });
    }
}
