/*
 * Keeps up to max_num child units of type sd_sub_unit alive, hatching one near itself every
 * hatch_time of game time while it is under the cap.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class T_BUG_BOMB_ELITE : STG_Unit
{
    List<STG_Unit> sub_units = new List<STG_Unit>();

    string sd_sub_unit;
    float hatch_time;
    int max_num;
    float timer;

    public override void InitData()
    {
        base.InitData();
        this.sd_sub_unit = sd.main.GetAsString("sub_unit", "");
        this.hatch_time = (float)sd.main.GetAsFloat("hatch_time", 0);
        this.max_num = (int)sd.main.GetAsInt("max_num", 0);
    }

    public override void OnGameUpdate()
    {
        base.OnGameUpdate();
        // Walks backward so that RemoveAt doesn't skip the next entry; each dead child frees a
        // slot.
        for (int i = sub_units.Count - 1; i >= 0; i--)
        {
            var item = sub_units[i];
            if (item.dead)
            {
                sub_units.RemoveAt(i);
            }
        }
        if (sub_units.Count < max_num)
        {
            timer += STG.game_delta_time;
            if(timer > hatch_time)
            {
                // Resetting to 0 drops any overshoot, and the timer doesn't advance while the cap
                // is met.
                timer = 0;
                DoHatchUnit();
            }
        }
    }

    void DoHatchUnit()
    {
        // Spawns within a radius of 1 around this unit, on this unit's fraction.
        var wpos = this.transform.position + (Vector3)Random.insideUnitCircle * 1f;
        var u = STG.self.CreateUnitFromSD(sd_sub_unit, wpos, fraction);
        sub_units.Add(u);
    }
    
}
