/*
 * Scripts the hook tutorial level as a chain of steps, each started by a game event or a
 * coroutine. PrepareLevel builds the nodes, region triggers and hero, hides most commands and
 * locks the troop, building and item bars. StartLevel opens the chain: reach END_OF_ROAD, teleport
 * home, build two defenses, survive wave 1, build the tech building, train three bots, survive
 * wave 2, then destroy the target node. Each handler subscribes the next one and unsubscribes
 * itself, and it reports progress to TAManager.TutProgress with increasing step numbers.
 * CleanUpLevel drops every GlobalEvent subscription that may still be live.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Tutorial mission - Hook
/// </summary>
public class LevelData_Tutorial_Hook : LevelData_Tutorial_Base
{
    /// <summary>
    /// Region triggers keyed by their map point name; filled in PrepareLevel and read later, for
    /// example "END_OF_ROAD" in Proc_Start.
    /// </summary>
    public System.Collections.Generic.Dictionary<string, RegionTrigger> dic_region_trigger;
    EqCmd cmd_teleport;
    EqCmd cmd_def_bd;
    /// <summary>
    /// Counts defenses built after the build prompt; the second build ends that step.
    /// </summary>
    int def_bd_num = 0;
    UI_LEVEL_SP_DEF bar_def;
    EqCmd cmd_tech;
    EqCmd cmd_ultimate;
    /// <summary>
    /// Counts ultimate troops trained; three are needed to start the final wave.
    /// </summary>
    int bot_train_num = 0;
    
    /// <summary>
    /// Clears the position pool, refills it with X_RES points and creates two enemy-free resource
    /// nodes at random sites from it.
    /// </summary>
    public void DoResNodes()
    {
        all_pos.Clear();
        AddNodeTypeToPool(MapEdPointType.X_RES);
        CreateNode("RES_NODE_NO_ENEMY", GetRandomSite(), null).OnPrepare();
        CreateNode("RES_NODE_NO_ENEMY", GetRandomSite(), null).OnPrepare();
    }
    
    public override void PrepareLevel()
    {
        // Set before the base preparation runs.
        tut_ind = 1;
        base.PrepareLevel();

        STG.self.metal = 500;
        // The node lists are reset before the base, target and resource nodes are created, so only
        // this level's nodes are tracked.
        nodes = new System.Collections.Generic.List<MapNode>();
        target_nodes.Clear();
        wave_nodes.Clear();
        DoBaseNode();
        DoTargetNode();
        DoResNodes();

        foreach (var c in temp_hero.dic_cmd.Values)
        {
            c.freeDrop.CreateMod(ModAction.SET, 0, null);
        }

        // Region triggers
        dic_region_trigger = new System.Collections.Generic.Dictionary<string, RegionTrigger>();
        var go = Resources.Load<GameObject>("RegionTrigger");
        // Dictionary.Add throws if two REGION points share a name, so region names on the map must
        // be unique.
        foreach (var p in map_design.points)
        {
            if (p.type == MapEdPointType.REGION)
            {
                var go_temp = UnityEngine.Object.Instantiate(go);
                go_temp.transform.position = p.pos;
                var temp_region = go_temp.GetComponent<RegionTrigger>();
                temp_region.SetUp(p.name, p.radius);
                dic_region_trigger.Add(p.name, temp_region);
            }
        }

        // A missing TROOP_START point falls back to the world origin for both the hero spawn and
        // the camera.
        var pos = GetPosByName("TROOP_START")??Vector2.zero;
        var theHero = temp_hero.cmd_hero_unit as EqCmd_HERO;
        // The hero's drop effect is turned off here and turned back on in OnTeleportHome.
        theHero.sp_dont_use_drop_fx = true;
        theHero.sp_create_pos = pos;
        STG.self.AddCmdHeroUnit(temp_hero.cmd_hero_unit);

        foreach (var d in temp_hero.eq_skill)
        {
            d.freeDrop.CreateMod(ModAction.SET, 0, null);
        }
        // Only the grenade and heal commands are visible at first; the others are shown as the
        // tutorial unlocks them.
        HideAllCmd();
        ShowCmd("S_HARDCORE_GRENADE_A");
        ShowCmd("S_HARDCORE_HEAL");

        HideActor("MARK_1");
        HideActor("MARK_2");
        HideActor("MARK_TECH");

        STG.self.cam.LookAt(pos+Vector2.right*3);

        bar_def = sp_ui as UI_LEVEL_SP_DEF;
        bar_def.SetState(1);
        bar_def.Hide();
        
        // The three locked bar categories are opened one by one: ITEM on the first pickup, BD when
        // the defense build begins and TROOP when the tech building is created.
        STG.self.ui.bottom_cmds.LockCate(UI_STG_BOTTOM.SHOW_MODE.TROOP);
        STG.self.ui.bottom_cmds.LockCate(UI_STG_BOTTOM.SHOW_MODE.BD);
        STG.self.ui.bottom_cmds.LockCate(UI_STG_BOTTOM.SHOW_MODE.ITEM);

        all_pos.Clear();
        AddNodeTypeToPool(MapEdPointType.DROP);
        CreateDrop_Tut(all_pos);
        CreateBox();
        
        // These two subscriptions start the item branch; OnPickGen and OnPickItem remove
        // themselves once they have run their part.
        SingletonCMN<GlobalEvent>.self.EVENT_PICKABLE_GEN += OnPickGen;
        SingletonCMN<GlobalEvent>.self.PICK_UP_ITEM+=OnPickItem;
    }
    
    public override void StartLevel()
    {
        base.StartLevel();
        // Step 0,0 marks the start of the main track; step indices rise through 0,12 at LevelWin.
        SingletonCMN<TAManager>.self.TutProgress(this, 0, 0, this.GetStepTime(0));
        StartCoroutine(Proc_Start(), null, true);
    }
    
    public override void OnNodeCleard(MapNode node)
    {
        base.OnNodeCleard(node);
        
        // Only target nodes count toward the win; Proc_Level_Win starts once the last one is
        // removed from the list.
        if (node.is_target_node)
        {
            STG.level_data.target_nodes.Remove(node);
            if (STG.level_data.target_nodes.Count == 0)
            {
                StartCoroutine(Proc_Level_Win(4), null, false);
            }
        }
    }
    
    public override void OnRegionTrigger(string name)
    {
        base.OnRegionTrigger(name);
        
        if (name == "END_OF_ROAD")
        {
            OnRegionTrigger_EndOfRoad();
        }
    }

    IEnumerator Proc_Start()
    {
        var pos = GetPosByName("TROOP_START")??Vector2.zero;
        // The troops face a point 3.5 units right of the start, and the objective is revealed two
        // seconds after the opening dialogue.
        STG.self.command.FormationToNewFaceDir(pos+Vector2.right*3.5f, true);
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_HOOK", "dialogue_support"));

        yield return 2f;
        STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_HOOK", "text_support"));
        
        dic_region_trigger["END_OF_ROAD"].ShowUp();
    }
    
    /// <summary>
    /// Unsubscribes on its first call, so only the first generated pickable gets the huge metal
    /// pack content.
    /// </summary>
    void OnPickGen(Pickable pickable)
    {
        SingletonCMN<GlobalEvent>.self.EVENT_PICKABLE_GEN -= OnPickGen;
        pickable.SetContent(SDBase<SD_Cmd>.dic["S_METAL_PACK_HUGE"]);
    }
    
    void OnPickItem(SD_Cmd item, bool instant)
    {
        // Only a non-instant pickup unlocks the item bar and starts OnItemUse; progress step 1,0
        // is still reported for instant pickups as well.
        if (!instant)
        {
            SingletonCMN<GlobalEvent>.self.PICK_UP_ITEM -= OnPickItem;
            STG.self.ui.bottom_cmds.UnLockCate(UI_STG_BOTTOM.SHOW_MODE.ITEM);
            STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_HOOK", "dialogue_use_item"));
            RingCMD(item);
            SingletonCMN<GlobalEvent>.self.CMD_USE += OnItemUse;
        }
        SingletonCMN<TAManager>.self.TutProgress(this, 1, 0, this.GetStepTime(1));
    }
    
    void OnItemUse(EqCmd cmd)
    {
        // Only an ITEM_COMMON use stops the ring and unsubscribes, while step 1,1 is reported on
        // every command use heard here.
        if (cmd.purpose == CmdPurpose.ITEM_COMMON)
        {
            StopRingCMD(cmd);
            SingletonCMN<GlobalEvent>.self.CMD_USE -= OnItemUse;
        }
        SingletonCMN<TAManager>.self.TutProgress(this, 1, 1, this.GetStepTime(1));
    }
    
    void OnRegionTrigger_EndOfRoad()
    {
        SingletonCMN<TAManager>.self.TutProgress(this, 0, 1, this.GetStepTime(0));
        StartCoroutine(Proc_TeleportHome(), null, true);
    }

    /// <summary>
    /// Pans to BRIDGE, shows two dialogues and flies the return command's icon; the command appears
    /// and rings only when the icon lands, and it is then bound to OnTeleportHome.
    /// </summary>
    IEnumerator Proc_TeleportHome()
    {
        // Value throws if the map has no BRIDGE point.
        STG.self.cam.LookAt(this.GetPosByName("BRIDGE").Value, 1);
        yield return 1f;
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_HOOK", "dialogue_bridge_broken"));
        yield return 3f;
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_HOOK", "dialogue_tele_home"));

        var rsc_item = SDBase<SD_Cmd>.dic["S_HARDCORE_RETURN"];
        STG.self.ui.fly_icon.DoFlyIcon(new Item(rsc_item), STG.self.ui.dialogue.transform.position, ()=> {
            cmd_teleport = ShowCmd("S_HARDCORE_RETURN");
            cmd_teleport.EVENT_SKILL_CAST += OnTeleportHome;
            RingCMD(cmd_teleport);
        });
        yield return 3f;
    }
    
    /// <summary>
    /// Runs when the return skill is cast: it reports step 0,2, starts the defense step and unbinds
    /// itself from the command.
    /// </summary>
    void OnTeleportHome(Vector2 pos)
    {
        SingletonCMN<TAManager>.self.TutProgress(this, 0, 2, this.GetStepTime(0));
        StartCoroutine(Proc_BuildDefBD(), null, true);
        StopRingCMD(cmd_teleport);
        (temp_hero.cmd_hero_unit as EqCmd_HERO).sp_dont_use_drop_fx = false;
        cmd_teleport.EVENT_SKILL_CAST -= OnTeleportHome;
    }
    
    IEnumerator Proc_BuildDefBD()
    {
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_HOOK", "dialogue_tele_suc"));
        
        yield return 2f;
        // Input is turned off and movie mode is on while the camera pans to BUILD_POS, and both
        // are restored before the build prompt appears.
        STG.self.input.enabled = false;
        STG.self.ui.SetMovieState(true);
        STG.self.fow.AddPermenentRevealer(GetPosByName("BUILD_POS").Value, 2.5f);
        STG.self.cam.LookAt(this.GetPosByName("BUILD_POS").Value, 2);

        yield return 2f;
        yield return 0.2f;
        ShowActor("MARK_1");
        yield return 0.2f;
        ShowActor("MARK_2");

        // The STG.self.dic_cmd lookup throws if B_HARDCORE_FIRE is not registered.
        cmd_def_bd = STG.self.dic_cmd["B_HARDCORE_FIRE"];
        STG.self.ui.dialogue.Show(string.Format(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_HOOK", "dialogue_build_def"), cmd_def_bd.sd.display_name));
        
        yield return 3f;
        STG.self.ui.boss_text.SetMainMSNText(string.Format(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_HOOK", "text_build_def"), cmd_def_bd.sd.display_name));
        
        STG.self.input.enabled = true;
        STG.self.ui.SetMovieState(false);

        yield return 1f;

        var rsc_item = cmd_def_bd.sd;
        STG.self.ui.fly_icon.DoFlyIcon(new Item(rsc_item), STG.self.ui.dialogue.transform.position, () => {
            STG.self.ui.bottom_cmds.UnLockCate(UI_STG_BOTTOM.SHOW_MODE.BD);
            ShowCmd("B_HARDCORE_FIRE");
            RingCMD(cmd_def_bd);
            // The counter is reset just before the subscription, so only builds made after the
            // icon lands count toward the two needed.
            def_bd_num = 0;
            cmd_def_bd.EVENT_CMD_USE += OnDefBuild;
        });
        yield return 3f;
    }
    
    /// <summary>
    /// Reports steps 0,3 and 0,4; on the second build it clears the marks and the ring, starts wave
    /// 1 and unsubscribes.
    /// </summary>
    void OnDefBuild(EqCmd u)
    {
        def_bd_num++;
        SingletonCMN<TAManager>.self.TutProgress(this, 0, 2+def_bd_num, this.GetStepTime(0));
        if (def_bd_num == 2)
        {
            HideActor("MARK_1");
            HideActor("MARK_2");
            StopRingCMD(cmd_def_bd);
            StartCoroutine(Proc_Wave_1(), null, false);
            cmd_def_bd.EVENT_CMD_USE -= OnDefBuild;
        }
    }
    
    IEnumerator Proc_Wave_1()
    {
        StartWave("TUT2_WAVE_2");
        SingletonCMN<GlobalEvent>.self.EVENT_ATTACK_WAVE_END += OnAttackWaveEnd_1;
        STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_HOOK", "text_protect_base"));
        // Started under the name "SPUI" so that OnAttackWaveEnd_1 can stop it by name.
        StartCoroutine(Proc_Update_SPUI(), "SPUI", false);
        yield return 3f;
    }
    
    /// <summary>
    /// Updates the defense bar once per frame while it is enabled, using the last logic and its
    /// last bb as the current wave. Progress is 1 - timer / time_prepare; for example timer 15 and
    /// time_prepare 60 give 0.75. While the timer is above zero, the label shows the time left, and
    /// after that it shows "defending". If there is no logic, the last value is kept.
    /// </summary>
    IEnumerator Proc_Update_SPUI()
    {
        bar_def.Show();
        float start_value = 0f;
        float end_value = 1f;
        float wave_value = 1f;
        while (bar_def.enabled)
        {
            if (logics.Count > 0)
            {
                var logic = logics[logics.Count - 1];
                var bb = logic.bb_list[logic.bb_list.Count - 1];
                wave_value = 1 - bb.timer / bb.time_prepare;
                if (bb.timer > 0)
                {
                    bar_def.SetDes(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_HOOK", "text_def_left") + " " + ConstData.GetTimeString(bb.timer));
                }
                else
                {
                    bar_def.SetDes(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_HOOK", "text_defending"));
                }
            }
            bar_def.SetProgress(Mathf.Lerp(start_value, end_value, wave_value));
            yield return 0f;
        }
    }
    
    /// <summary>
    /// Ends wave 1: it reports step 0,6, stops the bar coroutine, hides the bar and starts the tech
    /// building step.
    /// </summary>
    void OnAttackWaveEnd_1(AttackWave wave)
    {
        SingletonCMN<TAManager>.self.TutProgress(this, 0, 6, this.GetStepTime(0));
        SingletonCMN<GlobalEvent>.self.EVENT_ATTACK_WAVE_END -= OnAttackWaveEnd_1;
        StartCoroutine(Proc_BuildTech(), null, true);
        StopCoroutine("SPUI", false);
        bar_def.Hide();
    }
    
    IEnumerator Proc_BuildTech()
    {
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_HOOK", "dialogue_wave_end_2"));
        yield return 4f;
        STG.self.input.enabled = false;
        STG.self.ui.SetMovieState(true);
        STG.self.fow.AddPermenentRevealer(GetPosByName("BUILD_POS2").Value, 2.5f);
        STG.self.cam.LookAt(this.GetPosByName("BUILD_POS2").Value, 2);
        ShowActor("MARK_TECH");
        
        yield return 2f;
        cmd_tech = STG.self.dic_cmd["B_HARDCORE_TECH"];
        STG.self.ui.dialogue.Show(string.Format(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_HOOK", "dialogue_build_tech"), cmd_tech.sd.display_name));
        
        yield return 2f;
        STG.self.ui.boss_text.SetMainMSNText(string.Format(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_HOOK", "text_build_tech"), cmd_tech.sd.display_name));
        STG.self.input.enabled = true;
        STG.self.ui.SetMovieState(false);
        
        yield return 1f;
        // The command is shown, ringed and bound to its two handlers only when the flying icon
        // lands.
        STG.self.ui.fly_icon.DoFlyIcon(new Item(cmd_tech.sd), STG.self.ui.dialogue.transform.position, () => {
            ShowCmd(cmd_tech.sd.name);
            RingCMD(cmd_tech);
            cmd_tech.EVENT_CMD_USE += OnTechUse;
            cmd_tech.EVENT_UNIT_CREATE += OnTechCreate;
        });
    }
    
    /// <summary>
    /// Fires on the first use of the tech command; it reports step 0,7 and removes the ring and the
    /// mark.
    /// </summary>
    void OnTechUse(EqCmd cmd)
    {
        SingletonCMN<TAManager>.self.TutProgress(this, 0, 7, this.GetStepTime(0));
        cmd_tech.EVENT_CMD_USE -= OnTechUse;
        StopRingCMD(cmd_tech);
        HideActor("MARK_TECH");
    }
    
    /// <summary>
    /// Fires when the tech building's unit is created; this, not the command use, opens the troop
    /// unlock.
    /// </summary>
    void OnTechCreate(STG_Unit u)
    {
        cmd_tech.EVENT_UNIT_CREATE -= OnTechCreate;
        HideActor("MARK_BARRACK");
        STG.self.ui.boss_text.DoneWarngingText(cmd_tech);
        StartCoroutine(Proc_Tech_Unlock(), null, false);
    }
    
    IEnumerator Proc_Tech_Unlock()
    {
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_HOOK", "dialogue_unlock_all"));
        StartCoroutine(Proc_TrainBot(), null, false);
        STG.self.ui.bottom_cmds.UnLockCate(UI_STG_BOTTOM.SHOW_MODE.TROOP);
        
        // Each hidden hero command gets its own flying icon, 0.1 seconds apart, and is shown when
        // its icon lands; the foreach variable is captured fresh in each iteration, so each
        // callback shows its own key.
        foreach (var pair in temp_hero.dic_cmd)
        {
            if (!pair.Value.is_show)
            {
                var rsc_item = pair.Value.sd;
                STG.self.ui.fly_icon.DoFlyIcon(new Item(rsc_item), STG.self.ui.dialogue.transform.position, ()=> {
                    ShowCmd(pair.Key);
                });
                yield return 0.1f;
            }
        }
    }
    
    IEnumerator Proc_TrainBot()
    {
        // Waits four seconds so the unlock icons finish before the training prompt.
        yield return 4f;
        
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_HOOK", "dialogue_train_troop"));
        cmd_ultimate = STG.self.dic_cmd["T_HARDCORE_ULTIMATE"];
        RingCMD(cmd_ultimate);
        // The format arguments are the troop name, the current count and the target of 3.
        STG.self.ui.boss_text.SetMainMSNText(string.Format(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_HOOK", "text_train_troop"), cmd_ultimate.sd.display_name, bot_train_num, 3));
        bot_train_num = 0;
        cmd_ultimate.EVENT_CMD_USE += OnBotCreate;
    }
    
    /// <summary>
    /// Each trained troop reports step 0,8 to 0,10 and refreshes the count text; reaching three
    /// starts the final wave.
    /// </summary>
    void OnBotCreate(EqCmd cmd)
    {
        bot_train_num ++;
        SingletonCMN<TAManager>.self.TutProgress(this, 0, 7+bot_train_num, this.GetStepTime(0));
        STG.self.ui.boss_text.SetMainMSNText(string.Format(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_HOOK", "text_train_troop"), cmd_ultimate.sd.display_name, bot_train_num, 3));
        if (bot_train_num >= 3)
        {
            StartCoroutine(Proc_OnBotCreateComplete(), null, false);
        }
    }
    
    IEnumerator Proc_OnBotCreateComplete()
    {
        // The ring and the handler are removed here, together with the start of wave TUT2_WAVE_3.
        StopRingCMD(cmd_ultimate);
        cmd_ultimate.EVENT_CMD_USE -= OnBotCreate;
        StartWave("TUT2_WAVE_3");
        SingletonCMN<GlobalEvent>.self.EVENT_ATTACK_WAVE_END += OnAttackWaveEnd_2;
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_HOOK", "dialogue_train_done"));
        yield return 5f;
    }
    
    /// <summary>
    /// Ends wave 2: it reports step 0,11, hides the special UI and starts the final assault step.
    /// </summary>
    void OnAttackWaveEnd_2(AttackWave wave)
    {
        SingletonCMN<TAManager>.self.TutProgress(this, 0, 11, this.GetStepTime(0));
        SingletonCMN<GlobalEvent>.self.EVENT_ATTACK_WAVE_END -= OnAttackWaveEnd_2;
        sp_ui.Hide();
        StartCoroutine(Proc_DestroyTarget(), null, true);
    }
    
    /// <summary>
    /// Saves the camera position, reveals and shows the first target node during a movie pause,
    /// then returns the camera. It then removes the AIR_WALL actor so the target can be reached,
    /// and it marks the target. It needs at least one entry in target_nodes.
    /// </summary>
    IEnumerator Proc_DestroyTarget()
    {
        yield return 4f;
        var last_cam_pos = (Vector2)STG.self.cam.transform.position;
        STG.self.input.enabled = false;
        STG.self.ui.SetMovieState(true);
        yield return 1f;

        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_HOOK", "dialogue_find_target"));
        STG.self.fow.AddPermenentRevealer(STG.toWP(target_nodes[0].pos), 2.5f);
        STG.self.cam.LookAt(STG.toWP(target_nodes[0].pos));
        target_nodes[0].PreGenerateUnit();
        
        yield return 5f;
        STG.self.ui.SetMovieState(false);
        STG.self.cam.LookAt(last_cam_pos);
        
        STG.self.input.enabled = true;
        yield return 1f;
        // The wall is made passable and also deactivated.
        this.GetActor("AIR_WALL").Passable();
        this.GetActor("AIR_WALL").gameObject.SetActive(false);
                
        STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_HOOK", "text_kill_target"), ConstData.GetMainMsnIcon(ConstData.MAIN_MISSION_TYPE.ASSAULT));
        target_nodes[0].vfx_mark = VEffect.CreateAtPos("MARK_ENE_BIG", STG.toWP(target_nodes[0].pos));
        SingletonCMN<SFX>.self.Play(SFX.lib.ui_map_hint, SoundChannel.UI);

        yield return 5f;
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_HOOK", "dialogue_get_ready"));
    }
    
    /// <summary>
    /// Removes every GlobalEvent handler this level may have added, whichever step the player
    /// reached; removing a handler that is not subscribed does nothing.
    /// </summary>
    public override void CleanUpLevel()
    {
        base.CleanUpLevel();
        SingletonCMN<GlobalEvent>.self.EVENT_ATTACK_WAVE_END -= OnAttackWaveEnd_1;
        SingletonCMN<GlobalEvent>.self.EVENT_ATTACK_WAVE_END -= OnAttackWaveEnd_2;
        SingletonCMN<GlobalEvent>.self.CMD_USE -= OnItemUse;
        SingletonCMN<GlobalEvent>.self.PICK_UP_ITEM-=OnPickItem;
        SingletonCMN<GlobalEvent>.self.EVENT_PICKABLE_GEN -= OnPickGen;
    }

    public override void LevelWin(Vector3? event_pos = null)
    {
        base.LevelWin(event_pos);
        // Step 0,12 is the last progress report, sent after the base win handling.
        SingletonCMN<TAManager>.self.TutProgress(this, 0, 12, this.GetStepTime(0));
    }
}
