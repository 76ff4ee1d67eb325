/*
 * Lays out a node of monster eggs that can later hatch into an attack wave. CreateGuradUnits
 * generates a monster group and spawns non-troop units directly. It replaces each troop with an
 * egg building on a random nearby tile and adds a big egg as core unit when the node names a unit;
 * res then holds only the troop entries. HatchToAttackWave turns each egg into its stored troop,
 * and the core egg into the node's unit, then hands the guard group to the bosses as an attack
 * wave. The node completes when all guards die or when the wave's units all die.
 */
using System.Collections.Generic;
using UnityEngine;

public class Node_Boss_EggGroup : MapNode
{
    MonsterGenResult res;
    bool hatched = false;
    public override void OnPrepare()
    {
        base.OnPrepare();
        CreateGuradUnits();
        this.playerCloseUpChecker.active = false;
        hatched = false;
        this.CreateIcon();
    }
    public override void CreateGuradUnits()
    {
        float force = sd_node.enemy_force * enemy_force_mul;
        ConstData.GetUnitGenRad(force);
        gurad_unit_group = new UnitGroup_SpeedControl();
        res = MonsterGenAdvanced.GenMonsterGroupComplex(STG.level_data, force, guard_type);

        List<Inctor2> tiles = STG.self.map_manager.BreathSimple(pos, this.bd_gen_range);
        Inctor2 GetRandomPos()
        {
            Inctor2 p = pos;
            // If BreathSimple finds no tiles, the position falls back to a random offset within
            // bd_gen_range of pos.
            if (tiles.Count > 0)
                p = tiles[Random.Range(0, tiles.Count)];
            else
                p += STG.toGrid(UnityEngine.Random.insideUnitCircle * bd_gen_range);

            return p;
        }

        // Walking backwards lets RemoveAt drop non-troop entries without skipping any, and it
        // leaves res.units with one entry per egg, in their original order.
        for (int i = res.units.Count-1; i >=0; i--)
        {
            MonsterGenUnit gen_unit = res.units[i];
            if (gen_unit.sd_unit.unit_type != UNIT_TYPE.TROOP)
            {
                MonsterGenAdvanced.CreateUnit(GetRandomPos().toVector3(), gen_unit);
                res.units.RemoveAt(i);
                continue;
            }
            else
            {
                STG_Unit u1 = STG.self.BuildBD("MSN_BUG_EGG", GetRandomPos(), Fraction.MONSTER);
                CreateMiniEggIcon("MINI_EGG", u1);
                gurad_unit_group.AddUnit(u1);
            }
        }
        if (!string.IsNullOrEmpty(sd_node.unit))
        {
            core_unit = STG.self.BuildBD("BOSS_BUG_EGG", pos, Fraction.MONSTER);
            CreateMiniEggIcon("MINI_EGG_BIG", core_unit);
            gurad_unit_group.AddUnit(core_unit);
        }

        if(leveldata.level_monster.deco_bd.Count>0)
        MonsterGenAdvanced.CreateDecoUnits(leveldata.level_monster.deco_bd, deco_bd_num, pos, 5);

        gurad_unit_group.EVENT_ALL_DIE += OnGuradUnitsDie;
    }

    public void CreateMiniEggIcon(string icon_name, STG_Unit u)
    {
        VEffect vfx = VEffect.CreateAtUnit(icon_name,u);
        // The icon effect ends when its egg dies; the null-conditional call covers an effect that
        // was not created.
        u.EVENT_Die += (STG_Unit die) => { vfx?.End(); };
    }

    public override void OnComplete(Vector3 wpos)
    {
        base.OnComplete(wpos);

        vfx_mark?.End();
        vfx_mark = null;
    }

    public override void OnGuradUnitsDie(STG_Unit u)
    {
        base.OnGuradUnitsDie(u);
        this.OnComplete(u.transform.position);
    }

    public void HatchToAttackWave()
    {
        // A completed node does not hatch.
        if (completed)
            return;

        hatched = true;
        int i = 0;
        // Eggs were added in reverse res order, so walking the group backwards while i counts up
        // pairs each egg with its troop: troops A, B give eggs B then A, and A's egg is visited
        // first with res.units[0] = A.
        for(int idx=gurad_unit_group.units.Count-1; idx >=0; idx--)
        {
            STG_Unit u = gurad_unit_group.units[idx];
            // Unity's bool conversion on core_unit skips the core comparison when there is no live
            // core object.
            if (core_unit && u == core_unit)
            {
                u.Transform(SD_UNIT.dic[this.sd_node.unit]);
                continue;
            }

            MonsterGenAdvanced.TransformUnit(u, res.units[i]);
            i++;
        }

        AttackWave aw1 = new AttackWave();
        aw1.CreateWithGroup(this.gurad_unit_group);

        STG.self.bosses.AddWave(aw1, true);

        aw1.ReselectTarget();
        aw1.EVENT_ALL_UNIT_DIE += OnComplete;
    }

    public (int alive, int hatched) GetHatchInfo()
    {
        if (gurad_unit_group == null)
            return (0, 0);

        int alive = 0;
        int hatched = 0;


        foreach (STG_Unit u in gurad_unit_group.units)
            if (u.sd.name == "MSN_BUG_EGG" || u.sd.name == "BOSS_BUG_EGG")
                alive++;
            else
            if (!(u.max_life_time > 0))
                hatched++;

        return (alive, hatched);
    }
}
