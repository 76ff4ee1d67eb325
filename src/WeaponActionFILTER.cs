/*
 * Gates the action chain on the target. Parse reads the filter settings, and each call tests the
 * target against them in a fixed order. Control passes to the next action only when no test
 * rejects it.
 */
using UnityEngine;

/// <summary>
///Filter target by SD,Unit_type
/// </summary>
public class WeaponActionFILTER : WeaponAction
{
    bool no_hero;
    bool station;
    bool core_unit;
    float probability;
    float hp_under;
    SD_UNIT sd_unit;
    UNIT_TYPE unit_type;

    Fraction fraction;

    string req_effect;
    string ignore_effect;

    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
        string s_sd_unit = parseObj.GetAsString("sd_unit", "");
        station = parseObj.GetAsBool("station",false);
        no_hero = parseObj.GetAsBool("no_hero", false);
        core_unit = parseObj.GetAsBool("core_unit", false);
        probability = parseObj.GetAsFloat("probability", 1);
        fraction = parseObj.GetAsEnum<Fraction>("fraction",Fraction.BOTH);
        hp_under = parseObj.GetAsFloat("hp_under",1);
        unit_type = parseObj.GetAsEnum<UNIT_TYPE>("unit_type",UNIT_TYPE.ALL);
        req_effect = parseObj.GetAsString("req_effect","");
        ignore_effect = parseObj.GetAsString("ignore_effect", "");
        // An empty or unknown sd_unit name leaves sd_unit null, which turns the definition test
        // off.
        if (SDBase<SD_UNIT>.dic.ContainsKey(s_sd_unit))
        {
            sd_unit = SDBase<SD_UNIT>.dic[s_sd_unit];
        }
    }
    public override void Call()
    {
        base.Call();
        // When no unit type was configured, the weapon's skill_affect_bd flag decides the type:
        // true keeps ALL, false narrows it to TROOP.
        if(unit_type==UNIT_TYPE.ALL&& wp_data != null)
        {
            if(wp_data.Get<bool>("skill_affect_bd").value)
            {
                unit_type=UNIT_TYPE.ALL;
            }
            else
            {
                unit_type = UNIT_TYPE.TROOP;
            }
        }
        // Each empty branch rejects the target, and the first match wins. A probability of 0.3
        // passes only when Random.value is below 0.3. An hp_under of 0.5 rejects a unit at 60%
        // health. Core units that are also important are rejected unless core_unit is set.
        if (target == null || target.dead) { }
        else if(station && target.stationed==false) { }
        else if(no_hero&& target==STG.self.hero_unit) { }
        else if(unit_type!=UNIT_TYPE.ALL&& target.sd.unit_type!=unit_type) { }
        else if ( probability < 1 && Random.value >= probability) { }
        else if(fraction!=Fraction.BOTH&& ConstData.FitFraction(fraction,target.fraction)==false) { }
        else if(sd_unit!=null&&target.sd!=sd_unit){ }
        else if (hp_under<1 && target.cur_hp_percent > hp_under) { }
        else if(!core_unit && target.is_core_unit&& target.important) { }
        else if(!string.IsNullOrEmpty(req_effect) && target.effect_host.GetEffect(req_effect)==null){}
        else if(!string.IsNullOrEmpty(ignore_effect) && target.effect_host.GetEffect(ignore_effect)!=null){}
        else
        {
            sd.Next(this, attacker, target, from_pos, tar_pos, base_damage);
        }
    }
}
