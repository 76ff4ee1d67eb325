/*
 * Continues the chain once for every living unit on the map that fits the target fraction, the
 * unit type and the hero and core exclusions.
 */
using System;
using UnityEngine;
using UnityEngine.Video;

public class WeaponActionGLOBAL_SEL : WeaponAction
{
	UNIT_TYPE unit_type;
	bool no_hero;
    bool no_player_base;
    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
		no_hero = parseObj.GetAsBool("no_hero");
        no_player_base = parseObj.GetAsBool("no_player_base");
        // The type string must be a UNIT_TYPE name and defaults to ALL; Enum.Parse throws on an
        // unknown name.
        unit_type = (UNIT_TYPE)Enum.Parse(typeof(UNIT_TYPE),parseObj.GetAsString("type","ALL"));
    }

    public override void Call()
    {
        base.Call();
        if (target != null && !target.dead)
        {
            // tar_pos follows a living target, but each forwarded call aims at the selected unit's
            // own position.
            tar_pos = target.transform.position;
        }
        Fraction atkFraction = Fraction.ENEMY;
        if (attacker != null)
        {
            atkFraction = attacker.fraction;
        }

        // Uses the fallback fraction when there is no attacker. wp_data, when present,
        // overrides the fraction.
        Fraction tarFraction = ConstData.GetTargetFraction(atkFraction, sd.target);
        if (wp_data != null)
        {
            tarFraction = wp_data.target_fraction_final;
        }
        foreach (var u in STG.self.unit_manager.all.Keys)
        {
            if (u == null || u.dead) continue;
            if (!ConstData.FitFraction(tarFraction, u.fraction)) continue;
            if (unit_type != UNIT_TYPE.ALL && unit_type != u.sd.unit_type) continue;
            // Heroes are recognised by a hero value of 1 in the unit definition's main data.
            if (no_hero && u.sd.main.GetAsInt("hero") == 1) continue;
            if (no_player_base && u.sd.main.GetAsBool("is_core")) continue;

            // The source position is the attacker's position, or the unit's own position when
            // there is no attacker.
            sd.Next(this, attacker,
                u, attacker != null ? attacker.transform.position : u.transform.position, u.transform.position, base_damage);
        }
    }
}
