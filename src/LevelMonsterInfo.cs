/*
 * Builds a per-level pool of unit definitions from a level group and draws random monster groups
 * from it. GenLevelMonsterInfo resolves the group's unit names through SDB_UNIT.dic into four
 * lists. GenMonsterGroup reads only basic_troop and basic_tower, and it picks units by weight
 * until their summed monster_value reaches the requested force. MonsterGenResult and
 * MonsterGenUnit carry the chosen units, with elite fields that other code fills and reads.
 */
using System.Collections.Generic;
using UnityEngine;
using static ConstData;
using static CLEF;

public class LevelMonsterInfo
{
    public List<SD_UNIT> basic_troop = new List<SD_UNIT>();
    public List<SD_UNIT> buff_troop = new List<SD_UNIT>();
    public List<SD_UNIT> basic_tower = new List<SD_UNIT>();
    public List<SD_UNIT> deco_bd = new List<SD_UNIT>();

    /// <summary>
    /// Each name array feeds one list in order. Null or empty names are skipped, and a name listed
    /// twice gives two entries.
    /// </summary>
    public static LevelMonsterInfo GenLevelMonsterInfo(SD_Group level_group)
    {
        LevelMonsterInfo result = new LevelMonsterInfo();

        foreach (string sd_unit in level_group.troopsA)
        {
            if (!string.IsNullOrEmpty(sd_unit))
            {
                SD_UNIT u = SDB_UNIT.dic[sd_unit];
                result.basic_troop.Add(u);
            }
        }

        foreach (string sd_unit in level_group.towers)
        {
            if (!string.IsNullOrEmpty(sd_unit))
            {
                SD_UNIT u = SDB_UNIT.dic[sd_unit];
                result.basic_tower.Add(u);
            }
        }

        foreach (string sd_unit in level_group.buff_unit)
        {
            if (!string.IsNullOrEmpty(sd_unit))
            {
                SD_UNIT u = SDB_UNIT.dic[sd_unit];
                result.buff_troop.Add(u);
            }
        }

        foreach (string useless_sd_unit in level_group.decos)
        {
            if (!string.IsNullOrEmpty(useless_sd_unit))
            {
                SD_UNIT u = SDB_UNIT.dic[useless_sd_unit];
                result.deco_bd.Add(u);
            }
        }


        return result;
    }

    public MonsterGenResult GenMonsterGroup(float force, GROUP_TYPE group_type)
    {
        Debug.Log("GenMonsterGroup: " + force);
        List<SD_UNIT> avalible_units = new List<SD_UNIT>();
        // ATK groups draw from troops only, and ANY, DEF and BASE add towers. Any other type
        // leaves the list empty, so the Count check below ends the loop at once and an empty
        // result comes back.
        switch (group_type)
        {
            case GROUP_TYPE.ATK:
                avalible_units.AddRange(basic_troop);
                break;
            case GROUP_TYPE.ANY:
            case GROUP_TYPE.DEF:
            case GROUP_TYPE.BASE:
                avalible_units.AddRange(basic_troop);
                avalible_units.AddRange(basic_tower);
                break;
            default:
                break;
        }
        WeightedList<SD_UNIT> wl = new WeightedList<SD_UNIT>();
        foreach (SD_UNIT sd_unit in avalible_units)
        {
            float mval = sd_unit.monster_value;
            // A unit with monster_value between 0 and 500 gets weight 1 + value/500, so a 250 unit
            // weighs 1.5. Zero, negative and 500-or-more values all weigh 1.
            if(mval > 0f && mval < 500f)
            {
                wl.Add(sd_unit, 1f + sd_unit.monster_value / 500f);
            }
            else
            {
                wl.Add(sd_unit, 1f);
            }
        }
        MonsterGenResult result = new MonsterGenResult();
        float cur_force = 0;
        int safe_count = 0;//防止意外卡死
        // safe_count rises only when a unit is accepted, so it caps the group at 100 units;
        // rejected draws do not count.
        while (cur_force < force && safe_count<100)
        {
            if(wl.items.Count == 0)
            {
                break;
            }
            SD_UNIT u = wl.Get();
            wl.MulWeight(u, 0.8f);

            if (!SDBase<SD_UNIT>.Has(u.name))
            {
                Debug.LogError($"LevelMonsterInfo can not find sd_unit {u.name}");
                continue;
            }
            else
            {
                float mval = u.monster_value;
                // A pick is rejected only if it overshoots force by more than 200. With force 1000
                // and 900 gathered, a 250 unit is kept (1150), but a 350 unit is removed from the
                // list for the rest of this call.
                if(cur_force + mval > force && cur_force + mval - force > 200)
                {
                    wl.Remove(u);
                }
                else
                {
                    cur_force += mval;
                    MonsterGenUnit gen_unit = new MonsterGenUnit();
                    gen_unit.sd_unit = SDBase<SD_UNIT>.dic[u.name];
                    result.units.Add(gen_unit);
                    safe_count++;
                }
            }
        }

        return result;
    }
}



public class MonsterGenResult
{
    public List<MonsterGenUnit> units = new List<MonsterGenUnit>();
}

public class MonsterGenUnit
{
    public SD_UNIT sd_unit;
    public bool is_elite;
    public int elite_level;
}
