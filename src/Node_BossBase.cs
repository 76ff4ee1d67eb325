/*
 * Spawns a boss unit at the node when the node is prepared, and turns the boss's death into node
 * completion plus an area attack. OnPrepare takes the unit name from the node data, or from the
 * stage name if none is given. It builds the boss as a building or a troop depending on its unit
 * type, raises its max HP from the level's monster multiplier, hooks its death and hurt events,
 * and stores it as core_unit before base preparation runs. Guard units are created at most once
 * per preparation, tracked by a flag that OnPrepare resets.
 */
using System;
using UnityEngine;

public class Node_BossBase : MapNode
{
    private static string[] BOSS = { "BOSS_BUG_TUNNEL", "BOSS_STONE_GATE", "BOSS_MAC_FACTORY" };
    private bool is_gurad_unit_created = false;

    public Node_BossBase()
    {
        bd_gen_range = 12;
    }

    public override void OnPrepare()
    {
        string unitname = "";
        if (string.IsNullOrEmpty(sd_node.unit))
        {
            switch (leveldata.stage.name)
            {
                case "BARREN":
                    unitname = BOSS[0];
                    break;
                case "LAVA":
                    unitname = BOSS[1];
                    break;
                case "MACHINE":
                    unitname = BOSS[2];
                    break;
                default:
                    // For an unknown stage one of the three bosses is picked at random; the
                    // integer Random.Range excludes its upper bound, so the index stays in 0..2.
                    unitname = BOSS[UnityEngine.Random.Range(0, BOSS.Length)];
                    break;
            }
        }else
            unitname = sd_node.unit;

        if (SD_UNIT.Has(unitname) == false)
        {
            UnityEngine.Debug.LogError("can not find unit: " + unitname);
            return;
        }

        STG_Unit stgu;
        if (SD_UNIT.dic[unitname].unit_type == UNIT_TYPE.BD)
            stgu = STG.self.BuildBD(unitname, pos, Fraction.MONSTER);
        else
            stgu = STG.self.CreateUnitFromSD(unitname, STG.toWP(pos), Fraction.MONSTER);

        // Only half of the multiplier's excess over 1 is applied; for example, monster_mul 2.0
        // gives a MUL modifier of (2 - 1) * 0.5 = 0.5.
        stgu.unit_data.max_hp.CreateMod(ModAction.MUL, (STG.level_data.monster_mul - 1f) * 0.5f);
        Debug.Log("stgu.unit_data.max_hp" + stgu.unit_data.max_hp.value);
        stgu.EVENT_DieEnd += OnBossUnitDie;
        stgu.EVENT_Hurt += OnBossUnitHurt;

        STG.self.fow.AddPermenentRevealer(STG.toWP(pos), 2.5f);
        core_unit = stgu;

        is_gurad_unit_created = false;

        base.OnPrepare();
        CreateIcon(true);
    }

    protected virtual void OnBossUnitHurt(STG_Unit u1, STG_Unit u2,bool per)
    {
        
    }

    public override void PreGenerateUnit()
    {
        base.PreGenerateUnit();
        CreateGuradUnits();
    }

    public override void CreateGuradUnits()
    {
        // The flag makes PreGenerateUnit and any direct call share one guard creation, so guards
        // are not spawned twice.
        if (is_gurad_unit_created)
            return;

        is_gurad_unit_created = true;
        guard_type = GROUP_TYPE.BASE;
        deco_bd_num = 5;
        base.CreateGuradUnits();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }
    protected virtual void OnBossUnitDie (STG_Unit u)
    {
        // The node completes at the boss's position first, and then the BOSS_DIE_ATTACK weapon
        // fires from a freshly initialised WeaponData at that same spot.
        OnComplete(u.transform.position);

        SD_Weapon sw = SD_Weapon.dic["BOSS_DIE_ATTACK"];
        WeaponData wd = new WeaponData();
        wd.Init();
        wd.SetData(sw);

        sw.TriggerAt(wd, u.transform.position, u.transform.position);
    }
}
