/*
 * Sends a rail unit with bodyguards along a configured path toward the player base as an escort
 * wave. Prepare reserves a rail slot and resolves the path, Warn shows it, and PreDo spawns the
 * units and wires the wave events. Do releases the wave and ends. The outcome handlers later mark
 * the slot dead, or, when the rail reaches the end, damage the base.
 */
using UnityEngine;

public class BB_Rail : LevelBehaviour
{
    LevelData_MACHINE_Rail ld_rail;
    int cur_rail_ind;
    
    int path_ind;
    float damage;
    string sd_rail;
    float hp_mul;

    public AttackWave_ESCORT escort_wave;
    
    public override void Prepare()
    {
        base.Prepare();
        if (host.level is LevelData_MACHINE_Rail)
        {
            // The rail level type is needed for GetSPPath, GetNewRailInd and bar_rail.
            ld_rail = (LevelData_MACHINE_Rail)host.level;
        }
        else
        {
            Debug.LogError($"{host.level}关卡类型不匹配");
        }
        sd_rail = po.GetAsString("unit","");
        path_ind = po.GetAsInt("path", -1);
        // The damage setting defaults to 300 and is applied to the player base only if the rail
        // reaches the end of its path.
        damage = po.GetAsFloat("damage", 300);
        hp_mul = po.GetAsFloat("hp_mul", 0);
        attack_target = host.level.player_base;

        attack_path = ld_rail.GetSPPath(path_ind);
        // The first entry of the path is both the warning source node and the spawn point.
        attack_source_node = host.level.GetNodeById(attack_path[0]);
        // Each instance takes its own slot index, which every later bar_rail state change uses.
        cur_rail_ind = ld_rail.GetNewRailInd();
    }

    public override void Update()
    {
        base.Update();

        if (timer > 0)
        {
            STG.self.ui.boss_text.SetWarningText(this,
                SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_RAIL", "hint_rail"), timer,
                time_prepare, attack_source_node);
        }
        else
        {
            // Clearing the warning once the timer ends keeps the boss text from holding a stale
            // entry.
            STG.self.ui.boss_text.RemoveWarningText(this);
        }
    }
    
    public override void Warn()
    {
        base.Warn();
        show_attackPath = true;
        STG.self.ui.imp_note.Show("", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_RAIL", "dialogue_warn_rail"));
    }

    public override void PreDo()
    {
        base.PreDo();

        Vector2 posI = host.level.GetFlip(host.level.dic_id_node[attack_path[0]].pos);
        STG_Unit proctect_unit = STG.self.CreateUnitFromSD(sd_rail, posI, Fraction.MONSTER);
        // The max hp gets a MUL modifier with hp_mul, whose setting defaults to 0.
        proctect_unit.unit_data.max_hp.CreateMod(ModAction.MUL, hp_mul);
        
        UnitGroup_Protect_Core ug = new UnitGroup_Protect_Core();
        ug.AddCore(proctect_unit);
        float num = po.GetAsFloat("num",0);
        // Guard strength comes from the "num" setting, which defaults to 0, built as an ATK group
        // for the current level data.
        var guard_dt = MonsterGenAdvanced.GenMonsterGroupComplex(STG.level_data, num, GROUP_TYPE.ATK);
        var new_guards = MonsterGenAdvanced.CreateGuradUnits(guard_dt, posI, 3);
        
        foreach (var ng in new_guards)
        {
            // Guards that have a unit_ai hold the player base position as their guard position.
            if(ng.unit_ai)ng.unit_ai.guard_pos = STG.self.player_base_pos;
            ug.AddBodyGuard(ng);
        }
        
        escort_wave = new AttackWave_ESCORT();
        escort_wave.target = proctect_unit;
        escort_wave.node_path = attack_path;
        // The wave is built here but started only in Do through STG.self.bosses.AddWave. With
        // auto_next_node off, WAIT_TIME 0 and RD_OFFSET 0, it uses its own node stepping with no
        // pauses or offsets.
        escort_wave.auto_next_node = false;
        escort_wave.WAIT_TIME = 0;
        escort_wave.RD_OFFSET = 0;
        escort_wave.CreateWithGroup(ug);
        escort_wave.EVENT_ALL_UNIT_DIE += OnRailDie;
        escort_wave.EVENT_REACH_END += OnWaveEnd;
        STG.self.ui.imp_note.Show("",SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_RAIL", "dialogue_find_rail"));
        STG.self.event_cam.Show(proctect_unit);
        STG.self.fow.AddPermenentRevealer(posI, 5);
    }

    public override void Do()
    {
        base.Do();
        STG.self.bosses.AddWave(escort_wave);
        // The slot shows AVAILABLE as soon as the wave is added.
        ld_rail.bar_rail.SetStateByIndex(cur_rail_ind,UI_LEVEL_SP_3_3.StageState.AVAILABLE);
        End();
    }

    public void OnRailDie(Vector3 wpos)
    {
        // When every escort unit dies, the slot is marked DEAD.
        ld_rail.bar_rail.SetStateByIndex(cur_rail_ind,UI_LEVEL_SP_3_3.StageState.DEAD);
    }
    public void OnWaveEnd(AttackWave wave)
    {
        // Both handlers are detached first, so reaching the end is handled once.
        escort_wave.EVENT_REACH_END -= OnWaveEnd;
        escort_wave.EVENT_ALL_UNIT_DIE -= OnRailDie;
        
        wave.gen_pickable = false;
        
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_RAIL", "dialogue_rail_fail") ,-1);
        // The damage is applied only to a base that exists and is still alive.
        if (ld_rail.player_base != null
            && !ld_rail.player_base.dead)
        {
            ld_rail.player_base.OnDam(damage);
        }

        foreach (var pu in escort_wave.unit_group.units)
        {
            pu.leave_corpse = false;
            // Every unit still in the group dies without a corpse, and gen_pickable was cleared
            // above.
            pu.Die(true);
        }
        ld_rail.bar_rail.SetStateByIndex(cur_rail_ind,UI_LEVEL_SP_3_3.StageState.UNAVAILABLE);
    }
}
