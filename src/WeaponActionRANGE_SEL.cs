/*
 * Picks random living, targetable units of the target fraction within range of tar_pos and
 * continues the chain on each pick, num times. Picks are made with replacement, so the same unit
 * can be chosen more than once.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Video;

public class WeaponActionRANGE_SEL : WeaponAction
{
	float range;
	float num;
    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
		range = parseObj.GetAsFloat("range",0);
		num = parseObj.GetAsFloat("num",0);
    }
    public override void Call()
    {
		if(target!=null &&  ! target.dead)
		{
			tar_pos = target.transform.position;
		}
		Fraction atkFraction = Fraction.ENEMY;
        if (attacker != null)
        {
			atkFraction = attacker.fraction;
		}

        // Uses the fraction chosen above, so a missing attacker falls back to it.
        // wp_data, when present, overrides this fraction.
        Fraction tarFraction= ConstData.GetTargetFraction(atkFraction, sd.target);
        if (wp_data != null)
        {
            tarFraction=wp_data.target_fraction_final;
        }
		// The circle is centred on tar_pos, which follows a living target.
		Collider2D[] hits = Physics2D.OverlapCircleAll(tar_pos, range);
		List<STG_Unit> units = new List<STG_Unit>();
		foreach(var hit in hits)
		{
			STG_Unit t = hit.GetComponent<STG_Unit> ();
			if (t == null)
				continue;
			if (t.dead)
				continue;
			// Requires an exact fraction match.
			if (t.fraction != tarFraction)
				continue;
			if (t.targetable == false)
				continue;
			units.Add(t);
		}

		if(units.Count > 0)
		{
			// num is a float, so for example 2.5 gives three picks (i = 0, 1, 2).
			for(int i = 0;i < num;i ++)
			{
				STG_Unit t = units[UnityEngine.Random.Range(0,units.Count)];
				sd.Next(this, attacker, 
					t, attacker != null ? attacker.transform.position : t.transform.position, t.transform.position, base_damage);        
			}
		}
	}
}
