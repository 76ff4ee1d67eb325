/*
 * Target filters and scoring rules that decide what a unit may attack and which candidate it
 * prefers. CanTarget accepts a unit by faction and the targetable flag, and subclasses add their
 * own exclusions. GetTargetScore ranks candidates: Unit_AI.FindTarget picks the highest strictly
 * positive score, and OnGameUpdate drops an in-range target whose score is negative. A subclass is
 * chosen by the name "TargetPref_" plus the weapon's target preference.
 */
using UnityEngine;

/// <summary>
/// unit is the attacker and must be set before either method is called, since both read its weapon
/// data or position.
/// </summary>
public class TargetPref
{
    public STG_Unit unit;

    public virtual bool CanTarget(STG_Unit bto)
    {
        // CORPSE_BOTH accepts either corpse faction, BOTH accepts player or monster, and any other
        // value needs an exact faction match.
        if (unit.wp_data.target_fraction_final == Fraction.CORPSE_BOTH)
        {
            if (bto.fraction != Fraction.CORPSE_P && bto.fraction != Fraction.CORPSE_M)
            {
                return false;
            }
        }
        else if (unit.wp_data.target_fraction_final == Fraction.BOTH)
        {
            if (bto.fraction != Fraction.PLAYER && bto.fraction != Fraction.MONSTER)
            {
                return false;
            }
        }
        else
        {
            //fraction check
            if (bto.fraction != unit.wp_data.target_fraction_final)
            {
                return false;
            }
        }

        //targetable
        if (!bto.targetable)
        {
            return false;
        }

        return true;
    }

    public virtual float GetTargetScore(STG_Unit bto, float range)
    {
        // A score of 0 is never chosen by FindTarget, which needs more than 0, but it is not
        // negative, so an existing target is not dropped for it.
        return 0;
    }
}

public class TargetPref_NORMAL : TargetPref
{
    public override bool CanTarget(STG_Unit bto)
    {
        return base.CanTarget(bto);
    }

    public override float GetTargetScore(STG_Unit bto,float range)
    {
        // float.MinValue marks a unit outside the ring, so it can never win a search.
        float res = float.MinValue;

        Vector3 dir = bto.transform.position - unit.transform.position;
        dir.z = 0;

        // The ring is measured in XY only: distance above attack_range_min and no more than range.
        if (dir.magnitude <= range && dir.magnitude > unit.wp_data.attack_range_min.value)
        {
            //吸引力大的單位優先瞄準
            res = 1000 - dir.magnitude * 2;

            //無武器懲罰
            if (bto.sd.weapon == "")
            {
                // A unit without a weapon loses 100, so the same 980 becomes 880, plus its
                // extra_attract value.
                res -= 100;
            }

            res += bto.unit_data.extra_attract.value;
        }

        return res;
    }
}

public class TargetPref_HEAL : TargetPref
{
    public override bool CanTarget(STG_Unit bto)
    {
        // Only units that have lost some HP can be healed.
        if (bto.reduced_hp <= 0)
        {
            return false;
        }

        return base.CanTarget(bto);
    }

    public override float GetTargetScore(STG_Unit bto, float range)
    {
        if (bto.reduced_hp <= 0)
        {
            return -1000;
        }

        // Core units are ruled out of healing with a negative score.
        if (bto.is_core_unit)
        {
            return -1000;
        }

        float res = float.MinValue;

        Vector3 dir = bto.transform.position - unit.transform.position;
        dir.z = 0;

        // Lower HP raises the score. A unit 10 away at 40% HP scores 980 + 60 = 1040.
        if (dir.magnitude <= range && dir.magnitude > unit.wp_data.attack_range_min.value)
        {
            //吸引力大的單位優先瞄準
            res = 1000 - dir.magnitude * 2;
            //hp越低越好
            res += (1 - bto.cur_hp_percent) * 100;
        }

        return res;
    }
}

public class TargetPref_ENERGY : TargetPref
{
    public override bool CanTarget(STG_Unit bto)
    {
        if (bto.reduced_eng <= 0)
        {
            return false;
        }

        return base.CanTarget(bto);
    }

    public override float GetTargetScore(STG_Unit bto, float range)
    {
        // Units with no energy capacity, or none missing, are given -1000 so they are never
        // picked.
        if (bto.unit_data.max_eng.value <= 0)
        {
            return -1000;
        }

        if (bto.reduced_eng<=0)
        {
            return -1000;
        }

        if (bto.is_core_unit)
        {
            return -1000;
        }

        float res = float.MinValue;

        Vector3 dir = bto.transform.position - unit.transform.position;
        dir.z = 0;

        if (dir.magnitude <= range && dir.magnitude > unit.wp_data.attack_range_min.value)
        {
            //吸引力大的單位優先瞄準
            res = 1000 - dir.magnitude * 2;
        }

        return res;
    }
}

public class TargetPref_NO_BD : TargetPref
{
    public override bool CanTarget(STG_Unit bto)
    {
        //不攻擊BD
        if (bto.sd.unit_type == UNIT_TYPE.BD)
        {
            return false;
        }

        return base.CanTarget(bto);
    }

    public override float GetTargetScore(STG_Unit bto, float range)
    {
        if (bto.sd.unit_type == UNIT_TYPE.BD)
        {
            return -1000;
        }

        float res = float.MinValue;

        Vector3 dir = bto.transform.position - unit.transform.position;
        dir.z = 0;

        if (dir.magnitude <= range && dir.magnitude > unit.wp_data.attack_range_min.value)
        {
            //吸引力大的單位優先瞄準
            res = 1000 - dir.magnitude * 2;

            //無武器懲罰
            if (bto.sd.weapon == "")
            {
                // The no-weapon penalty here is 200, twice the NORMAL penalty.
                res -= 200;
            }

            res += bto.unit_data.extra_attract.value;
        }

        return res;
    }
}

public class TargetPref_NO_BD_HERO : TargetPref_NO_BD
{
    public override bool CanTarget(STG_Unit bto)
    {
        // Also skips the player's hero unit, on top of the BD exclusion it inherits.
        if (bto == STG.self.hero_unit)
        {
            return false;
        }

        return base.CanTarget(bto);
    }
}

/// <summary>
/// 優先索敵SHD
/// </summary>
public class TargetPref_SHD : TargetPref
{
    public override bool CanTarget(STG_Unit bto)
    {
        // Only units with shield left are targets.
        if (bto.cur_shd <= 0)
        {
            return false;
        }

        return base.CanTarget(bto);
    }

    public override float GetTargetScore(STG_Unit bto, float range)
    {
        if (bto.cur_shd <= 0)
        {
            return -1000;
        }

        float res = float.MinValue;

        Vector3 dir = bto.transform.position - unit.transform.position;
        dir.z = 0;

        if (dir.magnitude <= range && dir.magnitude > unit.wp_data.attack_range_min.value)
        {
            //吸引力大的單位優先瞄準
            res = 1000 - dir.magnitude * 2;
        }

        return res;
    }
}

public class TargetPref_ITERATE : TargetPref
{
    public override float GetTargetScore(STG_Unit bto, float range)
    {
        float res = float.MinValue;

        Vector3 dir = bto.transform.position - unit.transform.position;
        dir.z = 0;

        // CanTarget is inherited unchanged, so only the score differs here.
        if (dir.magnitude <= range && dir.magnitude > unit.wp_data.attack_range_min.value)
        {
            //吸引力大的單位優先瞄準
            res = 1000 - dir.magnitude * 2;

            //記憶中的時間越久越優先
            if (!unit.unit_ai.dic_memory.ContainsKey(bto))
            {
                res += 1000;
            }
            else
            {
                res += (Time.time - unit.unit_ai.dic_memory[bto]) * 2;
            }
        }

        return res;
    }
}

/// <summary>
/// 優先索敵玩家基地
/// </summary>
public class TargetPref_PLAYER_BASE : TargetPref
{
    public override float GetTargetScore(STG_Unit bto, float range)
    {
        // Distance is ignored. Every other unit returns -1, so it is never picked and is dropped
        // once it is in attack range.
        if (bto == STG.level_data.player_base)
        {
            return 1000;
        }

        return -1;
    }
}

/// <summary>
/// 優先索敵重要單位
/// </summary>
public class TargetPref_IMPORTANT : TargetPref
{
    public override float GetTargetScore(STG_Unit bto, float range)
    {
        // Distance is ignored, and non-important units get -1, just as in TargetPref_PLAYER_BASE.
        if (bto.important)
        {
            return 1000;
        }

        return -1;
    }
}
