/*
 * Unit group that holds its moving members to the slowest nonzero default speed among them. Each
 * unit gets an additive move-speed mod of that minimum minus its own default. Mods are switched
 * off while a unit has a battle target. The minimum is recomputed on each update and after each
 * removal, and all mods are rewritten when it changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnitGroup_SpeedControl : UnitGroup
{
    float min_speed;
    float last_min_speed;
    public Dictionary<STG_Unit,SuperMod<float>> dic_mods=new Dictionary<STG_Unit, SuperMod<float>>();
    public UnitGroup_SpeedControl():base()
    {
        min_speed=float.MaxValue;
        last_min_speed=min_speed;
    }
    public override void AddUnit(STG_Unit u)
    {
        base.AddUnit(u);
        float default_speed=u.unit_data.move_speed.default_value;
        // Example: adding speeds 5 then 3 sets min to 3 and rewrites the first unit's mod to -2.
        // The new unit gets 0, so both move at 3.
        if (default_speed!=0&&min_speed>default_speed)
        {
            min_speed=default_speed;
            OnMinChange();
        }
        // Dictionary.Add throws on a unit that is already a key, so each unit can join once.
        // OnUpdate relies on every member having an entry here.
        dic_mods.Add(u,u.unit_data.move_speed.CreateMod(
            ModAction.ADD,default_speed==0?0:-(default_speed-min_speed),null
            ));
    }
    public override void OnUnitDieOrBetrayed(STG_Unit u=null)
    {
        // Base removal runs first, so FindMinSpeed no longer counts this unit.
        base.OnUnitDieOrBetrayed(u);
        FindMinSpeed();
        if (dic_mods.ContainsKey(u))
        {
            dic_mods[u].cv.RemoveMod(dic_mods[u]);
            dic_mods.Remove(u);
        }
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        foreach (var u in units)
        {
            if (u.unit_ai.battle_target!=null)
            {
                dic_mods[u].active=false;
                dic_mods[u].cv.dirty=true;
            }
            else
            {
                dic_mods[u].active=true;
                dic_mods[u].cv.dirty=true;
            }
        }
        FindMinSpeed();
    }
    public void FindMinSpeed()
    {
        min_speed=float.MaxValue;
        foreach (var u in units)
        {
            float default_speed=u.unit_data.move_speed.default_value;
            if (default_speed!=0&&min_speed>default_speed)
            {
                min_speed=default_speed;
            }
        }
        if (last_min_speed!=min_speed)
        {
            OnMinChange();
        }
    }
    public void OnMinChange()
    {
        foreach (var mod in dic_mods.Values)
        {
            // Each mod is rebuilt from its unit's default value, so each moving unit's speed becomes min
            // minus default added to its default; zero-speed units keep a zero mod.
            float dv=(mod.cv as SuperValue<float>).default_value;
            mod.mod_value=dv==0?0:-(dv-min_speed);
            mod.cv.dirty=true;
        }
        last_min_speed=min_speed;
    }
}
