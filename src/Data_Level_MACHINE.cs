/*
 * Drives five special levels that subclass the standard assault, assault-wave and defense levels.
 * Each has a proc_Wait intro coroutine and a proc_Win outro coroutine with timed steps set by
 * yielded float values. The intro zooms the camera, shows the movie overlay with input disabled,
 * plays localized dialogue, then calls StartGameProcess and turns input back on. PrepareLevel
 * captures the starting target count, and later hooks turn the targets cleared so far into
 * main_mission_progress and the on-screen counters. Two levels sort their nodes by distance from
 * the player base and scale enemy_force_mul by each node's rank.
 */
using System.Collections.Generic;
using UnityEngine;

using System;
using System.Collections;

using DG.Tweening;

using Random = UnityEngine.Random;
using Debug = UnityEngine.Debug;


// SP 3_1
public class LevelData_MACHINE_Solar_Farm : LevelData_StandardAssaultWave
{
    /// <summary>
    /// Set in PrepareLevel to the first node whose design name equals sd_level.node_sp. If no node
    /// matches it stays null. proc_Wait pans the camera to it and reveals fog around it.
    /// </summary>
    public MapNode node_mac_laser;
    /// <summary>
    /// Starting target count, captured once in PrepareLevel. It is the denominator for progress and
    /// the total shown in the mission text.
    /// </summary>
    int whole_num;

    protected override void CreateNodes(LevelConfigeration conf)
    {
        base.CreateNodes(conf);

        // Places the special node on the map's X_SP points using sd_level.node_sp, after the base
        // has created the standard nodes.
        DoSpNode_Standard(GetNodeByType(MapEdPointType.X_SP),  sd_level.node_sp);

    }

    public override void PrepareLevel()
    {
        base.PrepareLevel();
        // Linear scan by design name. The break keeps the first match if several nodes share the
        // name.
        foreach (var node in nodes)
        {
            if (node.sd_node.name == sd_level.node_sp)
            {
                node_mac_laser = node;
                break;
            }
        }
        // Read after base.PrepareLevel has filled target_nodes. Because later code uses whole_num
        // minus the current count as the number cleared, this value must not change after
        // preparation.
        whole_num = target_nodes.Count;
    }

    public override void OnNodeCleard(MapNode node)
    {
        base.OnNodeCleard(node);

        if (node.is_target_node)
        {
            // The marker is only created at the end of proc_Wait, so it can be null; the
            // null-conditional call covers that.
            node.vfx_mark?.End();
        }

        // Fraction cleared. For example, 5 targets with 2 still listed gives (5 - 2) / 5 = 0.6.
        main_mission_progress = ((float)(whole_num- target_nodes.Count)/ (float)whole_num);
    }

    protected override IEnumerator proc_Wait()
    {

        STG.self.cam.SetOrth(3f);
        // target_nodes[0] must exist, so the level needs at least one target. Its grid position is
        // converted to world space and raised one unit so the node sits below the view centre.
        STG.self.cam.LookAt(STG.toWP(target_nodes[0].pos) + new Vector2(0, 1));
        target_nodes[0].PreGenerateUnit();
        STG.self.ui.movie.Show();
        STG.self.input.enabled = false;

        yield return 2f;
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_SOLAR", "dialogue_start_1"));

        yield return 4f;
        STG.self.cam.LookAt(node_mac_laser.pos + Vector2.up, 1);
        // The reveal is permanent with radius 4, so the laser node stays uncovered after the
        // camera moves away.
        STG.self.fow.AddPermenentRevealer(node_mac_laser.pos.toVector(), 4);

        yield return 1.5f;
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_SOLAR", "dialogue_start_2"));

        yield return 5f;


        STG.self.ui.movie.Hide();
        yield return 0.5f;

        // The overlay is hidden half a step before gameplay and input resume, so the player never
        // has control while the overlay is up.
        STG.self.ui.StartGameProcess();
        STG.self.input.enabled = true;
        yield return 2f;
        // Markers go on every target still in the list at this moment. OnNodeCleard ends them
        // later.
        foreach (var node in target_nodes)
        {
            node.vfx_mark = VEffect.CreateAtPos("MARK_ENE_SMALL", STG.toWP(node.pos));
        }
        SFX.self.Play(SFX.lib.ui_map_hint);

    }

    public override void Update(float delta)
    {
        base.Update(delta);
        // Runs every frame. The localized format gets {0} = targets cleared and {1} = total, so
        // with 3 of 5 remaining it receives 2 and 5.
        STG.self.ui.boss_text.SetMainMSNText(
                      string.Format(
                          SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_SOLAR", "text_destroy_solar")
                          ,(whole_num - target_nodes.Count)
                          ,whole_num), ConstData.GetMainMsnIcon(ConstData.MAIN_MISSION_TYPE.ASSAULT));
    }
    protected override IEnumerator proc_Win(Vector3 pos)
    {

        // The closing dialogue plays before LevelWin, which runs through STG.level_data with the
        // event position.
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_SOLAR", "dialogue_end"));
        yield return 4f;

        STG.level_data.LevelWin(pos);
    }
}


// SP 3_2
public class LevelData_MACHINE_Missle : LevelData_StandardAssaultWave
{
    /// <summary>
    /// sp_ui cast with 'as', so it is null if the level's special UI is of another type.
    /// </summary>
    public UI_LEVEL_SP_3_2 bar_misssle;
    /// <summary>
    /// Starting target count. UpdateSPUI and Update use it to derive the number of factories
    /// destroyed.
    /// </summary>
    int whole_target_node;


    public override void PrepareLevel()
    {
        base.PrepareLevel();

        bar_misssle = this.sp_ui as UI_LEVEL_SP_3_2;
        whole_target_node = target_nodes.Count;

    }

    public override void Update(float delta)
    {
        base.Update(delta);
        STG.self.ui.boss_text.SetMainMSNText(
                      string.Format(
                          SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_MISSLE", "text_destroy_factory")
                          , (whole_target_node - target_nodes.Count)
                          , whole_target_node), ConstData.GetMainMsnIcon(ConstData.MAIN_MISSION_TYPE.ASSAULT));
    }

    public override void UpdateSPUI()
    {
        base.UpdateSPUI();
        // The bar receives the count destroyed, not a fraction. In this level progress is
        // recomputed here rather than in OnNodeCleard.
        bar_misssle.SetState(whole_target_node - target_nodes.Count);
        main_mission_progress = ((float)(whole_target_node - target_nodes.Count) / (float)whole_target_node);
    }

    protected override IEnumerator proc_Wait()
    {
        STG.self.cam.SetOrth(3f);
        STG.self.cam.LookAt(target_nodes[0].pos + new Vector2(0,1));
        target_nodes[0].PreGenerateUnit();
        STG.self.ui.movie.Show();
        STG.self.input.enabled = false;

        yield return 2f;
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_MISSLE", "dialogue_start_1"));

        yield return 5f;
        // The second shot moves from the first target to the player base, one unit up.
        STG.self.cam.LookAt(STG.self.player_base_pos + new Vector2(0, 1));
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_MISSLE", "dialogue_start_2"));

        yield return 5f;
        STG.self.ui.movie.Hide();
        yield return 0.5f;
        STG.self.ui.StartGameProcess();
        STG.self.input.enabled = true;

        yield return 2f;
     

        SFX.self.Play(SFX.lib.ui_map_hint);
        foreach (var node in target_nodes)
        {
            node.vfx_mark = VEffect.CreateAtPos("MARK_ENE_SMALL", STG.toWP(node.pos));

        }
    }
    protected override IEnumerator proc_Win(Vector3 pos)
    {

        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_MISSLE", "dialogue_end"));
        yield return 5f;

        STG.level_data.LevelWin(pos);
    }
    public override void OnNodeCleard(MapNode node)
    {
        base.OnNodeCleard(node);

   

        if (node.is_target_node)
        {
            // The cleared node's position must be a key in dic_pos_node. Each linked next_pos that
            // resolves to a wave node is removed from wave_nodes, so the waves tied to a destroyed
            // factory leave the wave list. Unresolved ids (null) are skipped.
            foreach (MapDesignPos next in dic_pos_node[node.pos].next_pos)
            {
                MapNode next_node = GetNodeById(next.node_id);
                if (next_node != null && next_node.is_wave_node) // The Node Belongs SP Node.
                {
                    wave_nodes.Remove(next_node);
                }
            }
            node.vfx_mark?.End();
        }
        
    }
}

// SP 3_4
public class LevelData_MACHINE_Control_Point : LevelData_StandardDefense
{
    /// <summary>
    /// Special UI cast to the control-point bar. It is null if sp_ui is another type.
    /// </summary>
    public UI_LEVEL_SP_3_4 bar_control;

    public override void PrepareLevel()
    {
        base.PrepareLevel();
        bar_control = this.sp_ui as UI_LEVEL_SP_3_4;

        // Nearest first. The distance difference is cast to int, so nodes closer than 1 apart
        // compare equal. For example, 3.2 and 3.9 give (int)(-0.7) = 0, and their relative order
        // is left to the sort.
        def_nodes.Sort((MapNode lhs, MapNode rhs) =>
        {
            return (int)(Inctor2.Distance(player_base.bd_pos, lhs.pos) - Inctor2.Distance(player_base.bd_pos, rhs.pos));
        });

        // Rank by distance sets enemy strength: nearest 1.25, second 1.5, third 2.0, and every
        // further node 2.5.
        for(int i = 0; i < def_nodes.Count; i ++)
        {
            switch (i)
            {
                case 0:
                    def_nodes[i].enemy_force_mul = 1.25f;
                    break;
                case 1:
                    def_nodes[i].enemy_force_mul = 1.5f;
                    break;
                case 2:
                    def_nodes[i].enemy_force_mul = 2.0f;
                    break;
                default:
                    def_nodes[i].enemy_force_mul = 2.5f;
                    break;
            }

        }
    }

    public override void UpdateSPUI()
    {
        base.UpdateSPUI();

        // Recounted from scratch on each UI update, so the bar always shows the current number of
        // completed control points.
        int cap = 0;
        foreach (var node in def_nodes)
        {
            if (node.completed) cap++;
        }
        bar_control.SetState(cap);


    }

    /// <summary>
    /// Starts the win sequence at the player base's world position. The argument is not read.
    /// </summary>
    public void OnControlDone(LevelBehaviour bb)
    {
        StartCoroutine(proc_Win(STG.self.player_base_pos));
    }

    protected override IEnumerator proc_Wait()
    {
        STG.self.cam.SetOrth(3f);
        // After the sort in PrepareLevel, def_nodes[0] is the control point nearest the player
        // base.
        STG.self.cam.LookAt(def_nodes[0].pos + new Vector2(0, 1));

        foreach (var node in def_nodes)
        {
            // Every control point gets a permanent fog reveal of radius 3 before the intro starts.
            STG.self.fow.AddPermenentRevealer(STG.toWP(node.pos), 3);
        }

        STG.self.ui.movie.Show();
        STG.self.input.enabled = false;

        yield return 2f;
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_CONTROL", "dialogue_start_1"));
       
        yield return 4f;

        STG.self.ui.movie.Hide();
        yield return 0.5f;

        STG.self.ui.StartGameProcess();
        STG.self.input.enabled = true;
        yield return 2f;
        SFX.self.Play(SFX.lib.ui_map_hint);
        // The mission text is set once here, unlike the assault levels that rebuild it every
        // frame.
        STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_CONTROL", "text_control"), ConstData.GetMainMsnIcon(ConstData.MAIN_MISSION_TYPE.ASSAULT));

    }

    protected override IEnumerator proc_Win(Vector3 pos)
    {

        // The pos argument is not used. After the first line, the outro looks up the
        // SPACE_ELEVATOR decoration actor, which must exist. It reveals a radius of 12 around it,
        // takes input away, pans to it, plays its activate animation and then wins.
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_CONTROL", "dialogue_end_1"));
        yield return 4f;


        Actor_Controller ac = STG.self.map_deco.GetActor("SPACE_ELEVATOR");
        STG.self.fow.AddPermenentRevealer(ac.transform.position, 12);

        STG.self.input.enabled = false;
        STG.self.ui.movie.Show();
        STG.self.ui.Switch_STGUI(false,true);
        STG.self.cam.LookAt(ac.transform.position, 1);


        yield return 1.5f;
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_CONTROL", "dialogue_end_2"));

        yield return 4f;
        ac.ani.SetBool("activate", true);

        yield return 4f;
        LevelWin();
    }
}

// SP 3_3
public class LevelData_MACHINE_Rail : LevelData_StandardDefense
{
    /// <summary>
    /// Two path lists read from the ROAD1 and ROAD2 design points in PrepareLevel, at indices 0 and
    /// 1.
    /// </summary>
    List<List<string>> sp_paths;

    /// <summary>
    /// An out-of-range index picks a path at random. With 2 paths, index 5 or -1 becomes
    /// Random.Range(0, 2), which is 0 or 1 because the integer upper bound is exclusive.
    /// </summary>
    public List<string> GetSPPath(int index)
    {
        if (index < 0 || index >= sp_paths.Count)
        {
            index = Random.Range(0, sp_paths.Count);
        }
        return sp_paths[index];
    }


    public UI_LEVEL_SP_3_3 bar_rail;
    /// <summary>
    /// Reset to 0 in PrepareLevel and advanced only by GetNewRailInd.
    /// </summary>
    int all_wave_counter;

    public override void PrepareLevel()
    {
        base.PrepareLevel();

        sp_paths = new List<List<string>>();
        sp_paths.Add(GetMapDesignPosByName("ROAD1").GetPath());
        sp_paths.Add(GetMapDesignPosByName("ROAD2").GetPath());

        bar_rail = this.sp_ui as UI_LEVEL_SP_3_3;
        all_wave_counter = 0;
    }

    public override void StartLevel()
    {
        base.StartLevel();


        // The first logic must exist. Its total act count (queried with true) sizes the bar, and
        // every slot from 0 to total - 1 is then set once.
        int total_act_num = logics[0].GetTotalActNum(true);

        bar_rail.SetMaxNum(total_act_num);

        for(int i = 0; i < total_act_num; i ++)
        {
            bar_rail.SetStateByIndex(i);
        }
    }

    public override void Update(float delta)
    {
        base.Update(delta);




        // Progress is the current act index over the total queried with false. For example, index
        // 3 of 12 gives 0.25.
        if (logics.Count > 0)
        {
            // Float division, so progress grows with each act. A total of 0 would give NaN or
            // infinity.
            main_mission_progress = (float)logics[0].bb_ind  / (float)logics[0].GetTotalActNum(false) ;
        }
        


    }

    protected override IEnumerator proc_Wait()
    {
  
        STG.self.cam.SetOrth(3f);
        STG.self.cam.LookAt(STG.self.player_base_pos + new Vector2(0, 1));


        STG.self.ui.movie.Show();
        STG.self.input.enabled = false;

        yield return 2f;
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_RAIL", "dialogue_start_1"));

        yield return 4f;
        STG.self.ui.movie.Hide();
        yield return 0.5f;
        STG.self.ui.StartGameProcess();
        STG.self.input.enabled = true;

        yield return 2f;

   
        SFX.self.Play(SFX.lib.ui_map_hint);

        STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_RAIL", "text_rail"), ConstData.GetMainMsnIcon(ConstData.MAIN_MISSION_TYPE.ASSAULT));

    }

    protected override IEnumerator proc_Win(Vector3 pos)
    {

        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_RAIL", "dialogue_end_1"));
        yield return 5f;
        LevelWin();
    }

    public override void OnAttackWaveEnd(AttackWave wave)
    {
        // A wave end is only passed to the base while the player's ghp is above 0. Once it hits 0,
        // finished waves are ignored.
        if (STG.self.ghp > 0)
        {
            base.OnAttackWaveEnd(wave);
        }
    }

    /// <summary>
    /// Returns the value before the increment, so successive calls give 0, 1, 2 and so on until the
    /// next PrepareLevel.
    /// </summary>
    public int GetNewRailInd()
    {
        all_wave_counter++;
        return all_wave_counter - 1;
    }

}


public class LevelData_MACHINE_Nuke : LevelData_StandardAssault
{
    /// <summary>
    /// Target count captured before sorting. UpdateSPUI derives progress from it.
    /// </summary>
    int total_nuke_node;

    public override void PrepareLevel()
    {
        base.PrepareLevel();

        total_nuke_node = target_nodes.Count;

        // Nearest first, with the same int-truncated distance comparison as the control level.
        // Unlike that level, strength rises with distance: 0.5, 0.75, 1.0, then 1.25 for every
        // further target.
        target_nodes.Sort((MapNode lhs, MapNode rhs) =>
        {
            return (int)(Inctor2.Distance(player_base.bd_pos, lhs.pos) - Inctor2.Distance(player_base.bd_pos, rhs.pos));
        });

        for (int i = 0; i < target_nodes.Count; i++)
        {
            switch (i)
            {
                case 0:
                    target_nodes[i].enemy_force_mul = 0.5f;
                    break;
                case 1:
                    target_nodes[i].enemy_force_mul = 0.75f;
                    break;
                case 2:
                    target_nodes[i].enemy_force_mul = 1.0f;
                    break;
                default:
                    target_nodes[i].enemy_force_mul = 1.25f;
                    break;
            }

        }

    }


    protected override IEnumerator proc_Wait()
    {

        STG.self.cam.SetOrth(3f);
        STG.self.cam.LookAt(STG.toWP(target_nodes[0].pos) + new Vector2(0, 1));
        // After the sort, the intro focuses on the target nearest the player base.
        target_nodes[0].PreGenerateUnit();
        STG.self.ui.movie.Show();
        STG.self.input.enabled = false;

        yield return 2f;
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_NUKE", "dialogue_start_1"));
        yield return 4f;
        STG.self.ui.movie.Hide();
        yield return 0.5f;

    
        STG.self.ui.StartGameProcess();
        STG.self.input.enabled = true;
        yield return 2f;
        foreach (var node in target_nodes)
        {
            node.vfx_mark = VEffect.CreateAtPos("MARK_ENE_SMALL", STG.toWP(node.pos));
        }

        SFX.self.Play(SFX.lib.ui_map_hint);
     
        STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_NUKE", "text_destroy_target"), ConstData.GetMainMsnIcon(ConstData.MAIN_MISSION_TYPE.ASSAULT));


    }


    public override void UpdateSPUI()
    {
        base.UpdateSPUI();
        // For example, 4 targets with 1 remaining gives 0.75.
        main_mission_progress = ((float)(total_nuke_node - target_nodes.Count) / (float)total_nuke_node);


    }
    public override void OnNodeCleard(MapNode node)
    {
        base.OnNodeCleard(node);
        if (node.is_target_node)
        {
            node.vfx_mark?.End();
        }

    }
}
