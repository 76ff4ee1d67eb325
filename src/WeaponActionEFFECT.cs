/*
 * Applies a named status effect to the target, or to the attacker when for_self is set, after
 * optional target_req filters. ApplyEffectTo resolves chance, duration, layer and stackability
 * from parsed values, falling back to weapon data. It adds the effect through the unit's effect
 * host and raises a command effect event. The chain continues only when no_stop is set.
 */
using System;
using UnityEngine;
using UnityEngine.Video;

public class WeaponActionEFFECT : WeaponAction
{
	string effectName;
	float time;
	int layer;
	bool stackable = false;
	string layer_value_name;
	float rate = 1;

	bool for_self;
	bool target_must_be_clear;
	string target_req;
	bool no_stop;
    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
        effectName = parseObj.ObjValueAsString();
        
        // -2 means take the weapon's effect_time.
        time = parseObj.GetAsFloat("time",-2);
		// Names a weapon or command value that supplies the layer.
		layer_value_name = parseObj.GetAsString("value","");
		// -1 means use the weapon's effect_rate, or 1 without weapon data.
		rate = parseObj.GetAsFloat("rate", -1);
		layer = parseObj.GetAsInt("layer");
        stackable = parseObj.GetAsBool("stackable");
		for_self = parseObj.GetAsBool("for_self");
		target_must_be_clear = parseObj.GetAsBool("target_must_be_clear");
		target_req = parseObj.GetAsString("target_req", null);
		no_stop = parseObj.GetAsBool("no_stop");
    }
    public override void Call()
    {
    	// target_req is checked by substring, so a string containing both NO_BD and NO_HERO
    	// applies both filters.
    	if(target_req != null)
    	{
    		if(target_req.Contains("NO_BD"))
    		{
    			if(target != null && target.sd.unit_type == UNIT_TYPE.BD)
    			{
    				// Returning here skips sd.Next even when no_stop is set.
    				return;
    			}
    		}
			if(target_req.Contains("NO_HERO"))
    		{
    			if(target != null && STG.self.hero_unit == target )
    			{
    				return;
    			}
    		}
    	}
		// The other unit is passed as the effect's source.
		if(for_self)
		{
			ApplyEffectTo(attacker,target);
		}
    	else
    		ApplyEffectTo(target,attacker);
		if(no_stop)
		{
			sd.Next(this, attacker, target, from_pos, tar_pos, base_damage);
		}
    	

    }
    void ApplyEffectTo(STG_Unit u,STG_Unit u_source)
    {
        if (u == null || u.dead)
        {
            return;
        }
		SD_Effect ef = null;
        if(SDBase<SD_Effect>.dic.ContainsKey(effectName))
        ef = SDBase<SD_Effect>.dic[effectName];
        else
        {
			Debug.LogError("WEAPON FAILED TO GET Effect:"+effectName);
            return;
        }

		// With target_must_be_clear, a unit that already carries this effect is left alone.
		if(target_must_be_clear)
		{

			if(u.effect_host.GetEffect(ef) != null)
			{
				Debug.Log("WeaponActionEFFECT block due to target_must_be_clear ");
				return;
			}
		}


        if (rate == -1)
        {
            if (wp_data != null)//"WEAPON_DATA", old reference with sd
                rate = wp_data.effect_rate.value;
            else
                rate = 1;
        }

		// rate works as a probability; for example, 0.25 passes about one call in four, and 1 or
		// more always passes.
		if (UnityEngine.Random.Range (0, 1f) < rate&&u!=null&&sd!=null)
		{
            if (time == -2)
            {
                if (wp_data != null)//"WEAPON_DATA", old reference with sd
					time = wp_data.effect_time.value;
            }
			// Looks up the named value on the weapon first and then on its command; if neither has
			// it, the parsed layer stays.
			if (layer_value_name != "") {
				if (wp_data.HasValue(layer_value_name))
					layer = (int)wp_data.Get<float>(layer_value_name).value;
				else if (wp_data.cmd != null && wp_data.cmd.HasValue(layer_value_name))
					layer = (int)wp_data.cmd.Get<float>(layer_value_name).value;
			}

			// The weapon's effect_stackable setting overrides the parsed flag.
			if(wp_data!=null && wp_data.HasValue("effect_stackable"))
			{
				stackable = wp_data.Get<bool>("effect_stackable").value;
			}

			u.effect_host.GetEffect(ef);

            // The weapon's command is passed when present, and null otherwise.
            var r=u.effect_host.AddUnitEffect_NEW(ef, u_source, layer, time, stackable,wp_data==null?null:(wp_data.cmd==null?null:wp_data.cmd));
			if(wp_data!=null && wp_data.cmd!=null)
				SingletonCMN<GlobalEvent>.self.EVENT_CMD_EFFECT?.Invoke(wp_data.cmd, u, r);

		}
    }
}
