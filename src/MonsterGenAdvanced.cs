/*
 * Turns a monster budget into spawned units. GenMonsterGroupComplex scales the budget by the
 * level's monster_mul and asks the level's LevelMonsterInfo for a group. CreateGuradUnits,
 * CreateUnit and CreateDecoUnits then spawn buildings on grid cells found by BreathSimple and
 * other units at world positions, all in the MONSTER faction. Elite entries get the ELITE_UNIT
 * effect with elite_level as its layer, and TransformUnit does the same for an existing unit it
 * converts.
 */
using System.Collections.Generic;
using UnityEngine;
using static ConstData;
using static CLEF;
public class MonsterGenAdvanced
{
    public static MonsterGenResult GenMonsterGroupComplex(LevelData ld, float force, GROUP_TYPE group_type)
    {
        // For example, force 400 with monster_mul 1.5 asks for a group worth 600.
        force *= ld.monster_mul;
        return ld.level_monster.GenMonsterGroup(force, group_type);
    }

    public static List<STG_Unit> CreateGuradUnits(MonsterGenResult res, Vector3 wpos, float gen_rad, int bd_gen_range = 5)
    {
        Inctor2 center = STG.toGrid(wpos);
        // All buildings in this call share one candidate list. Each picked cell is removed, so no
        // two buildings here take the same cell.
        List<Inctor2> bd_pos_list = STG.self.map_manager.BreathSimple(center, bd_gen_range, 1);

        List<STG_Unit> generated_list = new List<STG_Unit>();

        for (int i = 0; i < res.units.Count; i++)
        {
            // Each unit gets its own random point within gen_rad of wpos.
            Vector3 rand_pos = wpos + (Vector3)UnityEngine.Random.insideUnitCircle * gen_rad;
            STG_Unit new_unit;
            SD_UNIT u = res.units[i].sd_unit;
            if (u.unit_type == UNIT_TYPE.BD)
            {
                Inctor2 bd_pos = STG.toGrid(rand_pos);
                // Once the candidates run out, a building falls back to the cell under its random
                // point.
                if(bd_pos_list.Count > 0)
                {
                    int pick_ind = UnityEngine.Random.Range(0, bd_pos_list.Count);
                    bd_pos = bd_pos_list[pick_ind];
                    bd_pos_list.RemoveAt(pick_ind);
                }
                new_unit = STG.self.BuildBD(u.name, bd_pos, Fraction.MONSTER);
            }
            else
            {
                new_unit = STG.self.CreateUnitFromSD(u.name, rand_pos, Fraction.MONSTER);
                if (new_unit.unit_ai)
                {
                    // Non-building units with AI guard the point where they spawned.
                    new_unit.unit_ai.guard_pos = rand_pos;
                }
            }
            if (res.units[i].is_elite)
            {
                SD_Effect sd_elite = SDB_Effect.dic["ELITE_UNIT"];
                Effect elite = new_unit.effect_host.AddUnitEffect(sd_elite, new_unit);
                elite.layer = res.units[i].elite_level;
            }
            generated_list.Add(new_unit);
        }
        return generated_list;
    }

    public static List<STG_Unit> CreateDecoUnits(List<SD_UNIT> pool, int num, Inctor2 center, int gen_range = 5)
    {
        List<STG_Unit> generated_list = new List<STG_Unit>();
        // The search radius grows with num by integer division: gen_range 5 and num 3 give radius
        // 6.
        List<Inctor2> bd_pos_list = STG.self.map_manager.BreathSimple(center, gen_range + num / 2, 1);
        while (num > 0)
        {
            if (bd_pos_list.Count == 0)
            {
                Debug.LogWarning("范围为内无可生成装饰性建筑的地块。");
                break;
            }
            int pick_ind = UnityEngine.Random.Range(0, bd_pos_list.Count);
            Inctor2 bd_pos = bd_pos_list[pick_ind];
            // The pool entry is looked up again by name through SDB_UNIT.dic.
            SD_UNIT rand_unit = SDB_UNIT.dic[pool[UnityEngine.Random.Range(0, pool.Count)].name];
            // A cell is used only if CanBuildCallback accepts the building's size plus 2 there.
            // Tried cells are removed either way, so the loop ends when num buildings exist or the
            // cells run out.
            if(ConstData.CanBuildCallback(bd_pos, rand_unit.bd_size + 2, false, false, false) != -1)
            {
                generated_list.Add(STG.self.BuildBD(rand_unit.name, bd_pos, Fraction.MONSTER));
                num--;
            }
            bd_pos_list.RemoveAt(pick_ind);
        }
        return generated_list;
    }
    
    public static STG_Unit CreateUnit(Vector3 wpos, MonsterGenUnit gen)
    {
        STG_Unit new_unit;
        SD_UNIT u = gen.sd_unit;
        if (u.unit_type == UNIT_TYPE.BD)
        {
            Inctor2 bd_pos = STG.toGrid(wpos);
            // The candidate list is rebuilt on each call and serves a single pick.
            List<Inctor2> bd_pos_list = STG.self.map_manager.BreathSimple(bd_pos, 5, 1);
            if (bd_pos_list.Count > 0)
            {
                int ind = UnityEngine.Random.Range(0, bd_pos_list.Count);
                bd_pos = bd_pos_list[ind];
                bd_pos_list.RemoveAt(ind);
            }
            new_unit = STG.self.BuildBD(u.name, bd_pos, Fraction.MONSTER);
        }
        else
        {
            new_unit = STG.self.CreateUnitFromSD(u.name, wpos, Fraction.MONSTER);
            if (new_unit.unit_ai)
            {
                new_unit.unit_ai.guard_pos = wpos;
            }
        }
        if (gen.is_elite)
        {
            SD_Effect sd_elite = SDB_Effect.dic["ELITE_UNIT"];
            Effect elite = new_unit.effect_host.AddUnitEffect(sd_elite, new_unit);
            elite.layer = gen.elite_level;
        }
        return new_unit;
    }

    public static void TransformUnit(STG_Unit source, MonsterGenUnit target)
    {
        // The unit is converted first, so the elite effect goes onto the converted unit.
        source.Transform(target.sd_unit);
        if (target.is_elite)
        {
            SD_Effect sd_elite = SDB_Effect.dic["ELITE_UNIT"];
            Effect elite = source.effect_host.AddUnitEffect(sd_elite, source);
            elite.layer = target.elite_level;
        }
    }
}
