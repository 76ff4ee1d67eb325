/*
 * Skill that applies a timed effect to player units near the hero, scaled by the campaign value
 * HARDCORE_SUPER_SHIELD. Each point of that value widens the radius by 1 and lengthens the effect
 * by 5 seconds. From 3 points on, the radius becomes 1000 and every player-fraction unit
 * qualifies, not only troops.
 */
using System.Collections.Generic;

public class SK_GLOBAL_EFFECT_IRON_CURTAIN : Skill
{
    private enum AffectType
    {
        TROOP,
        TROOP_BD
    }

    public override void Trigger(UnityEngine.Vector3 wpos)
    {
        base.Trigger(wpos);

        //改數據
        float max_add = 0;

        if (STG.level_data.cpscript.cp_data.HasValue("HARDCORE_SUPER_SHIELD"))
        { 
            max_add = (STG.level_data.cpscript.cp_data.Get("HARDCORE_SUPER_SHIELD") as SuperValue<float>).value;
        }
        
        UnityEngine.Debug.Log("SK_GLOBAL_EFFECT_IRON_CURTAIN : " + max_add);
        // Example: max_add 2 gives a radius of 8 and adds 10 to the time, while max_add 3 gives a
        // radius of 1000 and adds 15.
        float rd = 6 + max_add * 1;
        AffectType at = AffectType.TROOP;
        if(max_add >= 3)
        {
            rd = 1000;
            at = AffectType.TROOP_BD;
        }

        //獲取設計參數
        string _effect = sd_skill.main.GetAsString("effect", "");
        float _time = sd_skill.main.GetAsFloat("time", 0f) + max_add * 5;
        // Targets are collected first and the effect is applied afterward, outside the enumeration
        // of unit_manager.all.
        List<STG_Unit> lslu = new List<STG_Unit>();

        switch (at)
        {
            case AffectType.TROOP:
                foreach (STG_Unit u in STG.self.unit_manager.all.Keys)
                {
                    if (u.fraction == Fraction.PLAYER && u.sd.unit_type == UNIT_TYPE.TROOP )
                    {
                        // With no hero unit, no unit is affected in either branch.
                        if (STG.self.hero_unit != null && (u.transform.position - STG.self.hero_unit.transform.position).magnitude <= rd)
                            lslu.Add(u);
                    }
                }
                break;
            case AffectType.TROOP_BD:
                foreach (STG_Unit u in STG.self.unit_manager.all.Keys)
                {
                    if (u.fraction == Fraction.PLAYER )
                    {
                        if (STG.self.hero_unit != null && (u.transform.position - STG.self.hero_unit.transform.position).magnitude <= rd)
                            lslu.Add(u);
                    }
                }
                break;
        }

        foreach (STG_Unit u in lslu)
        {
            STG.self.AddUnitEffect(SD_Effect.dic[_effect], u, null, _time);
        }
    }
}
