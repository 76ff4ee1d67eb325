/*
 * Scripts a tutorial level as a chain of steps: reach the end of the road, teleport home, build
 * three bunkers, survive a first wave while reinforcements and pickups are introduced, train three
 * bots, survive a second wave, build a barracks, then survive a third wave and win. Each step's
 * handler is attached to a command event, a region trigger or a global event. It detaches itself
 * and starts the coroutine for the next step, so the steps can only advance in that order. A
 * box-looting side task runs alongside from the first wave on and reuses the teleport command.
 * Progress is reported through TAManager.TutProgress as (stage, step) pairs. CleanUpLevel detaches
 * the global-event handlers that may still be attached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Most fields hold the commands and counters shared between a step's setup coroutine and its event
/// handlers.
/// </summary>
public class LevelData_Tutorial_Second : LevelData_Tutorial_Base
{

    /// <summary>
    /// Keyed by the map point's name. PrepareLevel fills it, and the steps look up "END_OF_ROAD"
    /// and "BOX_ZONE" by indexer, which throws KeyNotFoundException if the map lacks either point.
    /// </summary>
    public Dictionary<string, RegionTrigger> dic_region_trigger;

    /// <summary>
    /// Set by an "as" cast of sp_ui, so it is null when sp_ui is another type; UpdateSPUI returns
    /// early in that case.
    /// </summary>
    UI_LEVEL_SP_DEF bar_def;
    public override void PrepareLevel()
    {
        // Assigned before base.PrepareLevel so the value is already in place when the base method
        // runs.
        tut_ind = 1;

        base.PrepareLevel();

        STG.self.metal = 500;

        nodes = new List<MapNode>();

        DoBaseNode();
        DoTargetNode();

        // Every box created for the loot zone reports its death to OnBoxDie, which counts opened
        // boxes.
        foreach (var u in CreateBox())
            u.EVENT_Die += OnBoxDie;

        // A SET modifier pins each hero command's freeDrop to 0; the same is done for the equipped
        // skills below.
        foreach (var c in temp_hero.dic_cmd.Values)
            c.freeDrop.CreateMod(ModAction.SET, 0);

        //Create Region Trigger
        dic_region_trigger = new Dictionary<string, RegionTrigger>();
        //do region trigger

        GameObject instance_region = Resources.Load<GameObject>("RegionTrigger");
        // Only points of type REGION get a trigger. Each trigger is placed at the point and set up
        // with the point's name and radius.
        foreach (var p in map_design.points)
        {
            if (p.type == MapEdPointType.REGION)
            {
                GameObject g = GameObject.Instantiate(instance_region);
                g.transform.position = p.pos;
                RegionTrigger t = g.GetComponent<RegionTrigger>();
                t.SetUp(p.name, p.radius);
                // Dictionary.Add throws on a duplicate key, so two region points sharing a name
                // stop the level setup here.
                dic_region_trigger.Add(p.name, t);
            }
        }

        // GetPosByName returns a nullable position; a missing TROOP_START falls back to the world
        // origin.
        Vector2 troop_start = (GetPosByName("TROOP_START") == null ? Vector2.zero : (Vector2)GetPosByName("TROOP_START"));
        ((EqCmd_HERO)temp_hero.cmd_hero_unit).sp_dont_use_drop_fx = true;
        ((EqCmd_HERO)temp_hero.cmd_hero_unit).sp_create_pos = troop_start;
        // The drop-effect flag and the spawn position are set before the hero unit is added, so
        // they are already in place when STG adds it.
        STG.self.AddCmdHeroUnit(temp_hero.cmd_hero_unit);

        foreach (var c in temp_hero.eq_skill)
            c.freeDrop.CreateMod(ModAction.SET, 0);

        // All commands are hidden, then only grenade and heal are shown; each later step reveals
        // its own command through ShowCmd.
        HideAllCmd();
        ShowCmd("S_HARDCORE_GRENADE_A");
        ShowCmd("S_HARDCORE_HEAL");

        // GATE1 is opened only when the first wave starts, in Proc_Wave_1.
        SetupGate("GATE1");
        // The three bunker marks appear in Proc_BuildDefBD and the barracks mark in
        // Proc_BuildBarrack.
        HideActor("MARK_1");
        HideActor("MARK_2");
        HideActor("MARK_3");
        HideActor("MARK_BARRACK");

        // The camera frames a point 3 units right of the troop start; Proc_Start moves the
        // formation toward a point 3.5 units right of it.
        STG.self.cam.LookAt(troop_start + Vector2.right * 3);

        bar_def = sp_ui as UI_LEVEL_SP_DEF;
        bar_def.SetState(0);

        // These categories are unlocked one at a time: BD in Proc_BuildDefBD, ITEM in OnPickItem,
        // TROOP in Proc_TrainBot.
        STG.self.ui.bottom_cmds.LockCate(UI_STG_BOTTOM.SHOW_MODE.TROOP);
        STG.self.ui.bottom_cmds.LockCate(UI_STG_BOTTOM.SHOW_MODE.BD);
        STG.self.ui.bottom_cmds.LockCate(UI_STG_BOTTOM.SHOW_MODE.ITEM);

        // Both counters are reset here so a replay of the level starts from zero.
        opened_box_num = 0;
        wave_ind = 0;
    }

    public override void StartLevel()
    {
        base.StartLevel();

        // Stage 0, step 0. Stage 0 is the main line and runs through step 12 at the final wave's
        // end.
        SingletonCMN<TAManager>.self.TutProgress(this, 0, 0, GetStepTime(0));
        StartCoroutine(Proc_Start(), null, true);
    }

    /// <summary>
    /// Counts StartWave calls. UpdateSPUI splits the bar into three equal thirds, one per wave.
    /// </summary>
    int wave_ind;
    public override void StartWave(string action_name)
    {
        base.StartWave(action_name);
        wave_ind++;
    }

    /// <summary>
    /// Example: with wave_ind = 2 the bar moves from 1/3 to 2/3. If the last behaviour has timer 30
    /// of time_prepare 60, last_wave_progress = 0.5 and the bar shows 0.5. Mathf.Lerp clamps t to
    /// [0, 1], so a timer above time_prepare pins the bar at the start of its third.
    /// </summary>
    public override void UpdateSPUI()
    {
        if (bar_def == null)
            return;

        // Before the first wave the bar is hidden rather than shown empty.
        if (wave_ind == 0)
        {
            bar_def.Hide();
            return;
        }
        bar_def.Show();

        float full_porgress_bef_last_wave = (wave_ind - 1) * 1f / 3;
        float full_porgress_to_last_wave = (wave_ind) * 1f / 3;

        float last_wave_progress = 1;
        // With no logics, last_wave_progress stays 1 and the bar fills the current wave's whole
        // third.
        if (logics.Count > 0)
        {
            // Only the last logic and its last behaviour are read; their countdown is taken as the
            // current wave's preparation time.
            LevelLogic logic = logics[logics.Count - 1];
            LevelBehaviour bb = logic.bb_list[logic.bb_list.Count - 1];
            last_wave_progress = 1 - bb.timer / bb.time_prepare;
            // While the countdown runs the text shows the remaining time; once it reaches zero it
            // switches to the defending text.
            if (bb.timer > 0)
                bar_def.SetDes(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "text_def_left") + ConstData.GetTimeString(bb.timer));
            else
                bar_def.SetDes(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "text_defending"));
        }
        else
        {
            bar_def.SetDes(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "text_defending"));
        }
        bar_def.SetProgress(Mathf.Lerp(full_porgress_bef_last_wave, full_porgress_to_last_wave, last_wave_progress));
    }

    public override void OnRegionTrigger(string name)
    {
        base.OnRegionTrigger(name);

        // Region names not listed here are ignored after the base call.
        switch (name)
        {
            case "END_OF_ROAD":
                OnRegionTrigger_EndOfRoad();
                break;
            case "BOX_ZONE":
                OnBoxZone();
                break;
            default:  break;
        }
    }

    /// <summary>
    /// Opening sequence. The END_OF_ROAD trigger appears only after the 2-second delay, and
    /// reaching it calls OnRegionTrigger_EndOfRoad.
    /// </summary>
    IEnumerator Proc_Start()
    {
        Vector2 troop_start = (GetPosByName("TROOP_START") == null ? Vector2.zero : (Vector2)GetPosByName("TROOP_START"));
        STG.self.command.FormationToNewFaceDir(troop_start + Vector2.right * 3.5f, true);

        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "dialogue_support"));

        // The numeric yields are delays handed to this class's StartCoroutine, here 2 of them
        // between the dialogue and the mission text.
        yield return 2f;

        STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "text_support"));
        dic_region_trigger["END_OF_ROAD"].ShowUp();
    }


    /// <summary>
    /// Stage 0, step 1. The teleport command is introduced by the coroutine this starts.
    /// </summary>
    void OnRegionTrigger_EndOfRoad()
    {
        SingletonCMN<TAManager>.self.TutProgress(this, 0, 1, GetStepTime(0));
        StartCoroutine(Proc_TeleportHome(), null, true);
    }
    /// <summary>
    /// Shows the broken bridge, then flies the return-command icon from the dialogue box. The
    /// command appears only when that animation calls back.
    /// </summary>
    IEnumerator Proc_TeleportHome()
    {
        STG.self.cam.LookAt((Vector2)GetPosByName("BRIDGE"));

        yield return 1f;

        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "dialogue_bridge_broken"));
        yield return 3f;
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "dialogue_tele_home"));

        // New Cmd

        SD_Cmd sd_return = SDBase<SD_Cmd>.dic["S_HARDCORE_RETURN"];
        STG.self.ui.fly_icon.DoFlyIcon(new Item(sd_return), STG.self.ui.dialogue.transform.position, () =>
        {
            // cmd_teleport is assigned only in this callback. OnTeleportHome and the box-zone hint
            // both use it later.
            cmd_teleport = ShowCmd("S_HARDCORE_RETURN");

            cmd_teleport.EVENT_SKILL_CAST += OnTeleportHome;
            RingCMD(cmd_teleport);

        });

        yield return 3f;
    }

    EqCmd cmd_teleport;
    /// <summary>
    /// Stage 0, step 2. The handler detaches itself, so only the first teleport cast advances the
    /// tutorial.
    /// </summary>
    void OnTeleportHome(Vector2 pos)
    {
        SingletonCMN<TAManager>.self.TutProgress(this, 0, 2, GetStepTime(0));

        StartCoroutine(Proc_BuildDefBD(), null, true);

        StopRingCMD(cmd_teleport);

        ((EqCmd_HERO)temp_hero.cmd_hero_unit).sp_dont_use_drop_fx = false;
        cmd_teleport.EVENT_SKILL_CAST -= OnTeleportHome;
    }

    /// <summary>
    /// A short cutscene: input is off and movie state is on while the camera pans to BUILD_POS and
    /// the three marks appear 0.2 s apart. Both are restored before the bunker command is offered.
    /// </summary>
    IEnumerator Proc_BuildDefBD()
    {
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "dialogue_tele_suc"));
        yield return 2f;

        STG.self.input.enabled = false;
        STG.self.ui.SetMovieState(true);

        // Nullable.Value throws InvalidOperationException if the map has no BUILD_POS point.
        STG.self.fow.AddPermenentRevealer(GetPosByName("BUILD_POS").Value, 2.5f);
        STG.self.cam.LookAt(GetPosByName("BUILD_POS").Value, 2);

        yield return 2f;

        yield return 0.2f;
        ShowActor("MARK_1");
        yield return 0.2f;
        ShowActor("MARK_2");
        yield return 0.2f;
        ShowActor("MARK_3");
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "dialogue_build_bunker"));
        yield return 3f;
        STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "text_build_bunker"));
        STG.self.input.enabled = true;
        STG.self.ui.SetMovieState(false);

        yield return 1f;

        SD_Cmd sd_bunker = SDBase<SD_Cmd>.dic["B_HARDCORE_BUNKER"];
        STG.self.ui.fly_icon.DoFlyIcon(new Item(sd_bunker), STG.self.ui.dialogue.transform.position, () =>
        {
            STG.self.ui.bottom_cmds.UnLockCate(UI_STG_BOTTOM.SHOW_MODE.BD);

            cmd_bunker = ShowCmd("B_HARDCORE_BUNKER");
            RingCMD(cmd_bunker);

            // The counter is reset in the callback, just before OnBunkerBuild is attached, so only
            // bunkers built with this command are counted.
            bunker_num = 0;
            cmd_bunker.EVENT_CMD_USE += OnBunkerBuild;
        });

        yield return 3f;
    }

    EqCmd cmd_bunker;
    int bunker_num;

    /// <summary>
    /// Each bunker reports stage 0, steps 3 to 5 (2 + count). The third clears the marks, detaches
    /// the handler and starts the first wave.
    /// </summary>
    void OnBunkerBuild(EqCmd u)
    {
        bunker_num += 1;
        SingletonCMN<TAManager>.self.TutProgress(this, 0, 2 + bunker_num, GetStepTime(0));

        if (bunker_num == 3)
        {
            HideActor("MARK_1");
            HideActor("MARK_2");
            HideActor("MARK_3");
            StopRingCMD(cmd_bunker);

            StartCoroutine(Proc_Wave_1(), null, false);

            cmd_bunker.EVENT_CMD_USE -= OnBunkerBuild;
        }
    }

    /// <summary>
    /// StartWave raises wave_ind to 1, which makes UpdateSPUI show the bar. The box zone and stage
    /// 3 (boxes) begin at the same time as the wave.
    /// </summary>
    IEnumerator Proc_Wave_1()
    {
        StartWave("TUT2_WAVE_1");
        // OnAttackWaveEnd_1 is attached before the wave can end; CleanUpLevel detaches it if the
        // level closes first.
        SingletonCMN<GlobalEvent>.self.EVENT_ATTACK_WAVE_END += OnAttackWaveEnd_1;
        STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "text_protect_base"), ConstData.GetMainMsnIcon(ConstData.MAIN_MISSION_TYPE.DEF));
        dic_region_trigger["BOX_ZONE"].ShowUp();
        SingletonCMN<TAManager>.self.TutProgress(this, 3, 0, GetStepTime(3));

        OpenGate("GATE1");
        yield return 3f;

        //guide 
        cmd_minibot = STG.self.dic_cmd["T_HARDCORE_MINIBOT"];
        StartCoroutine(Proc_ReinforceCheck(), null, false);
        SingletonCMN<GlobalEvent>.self.EVENT_PICKABLE_GEN += OnPickGen;
        SingletonCMN<GlobalEvent>.self.PICK_UP_ITEM += OnPickItem;
    }

    /// <summary>
    /// Detaches on its first call, so only the first pickable generated after wave 1 starts is
    /// turned into a huge metal pack.
    /// </summary>
    void OnPickGen(Pickable pickable)
    {
        SingletonCMN<GlobalEvent>.self.EVENT_PICKABLE_GEN -= OnPickGen;

        pickable.SetContent(SDBase<SD_Cmd>.dic["S_METAL_PACK_HUGE"], false);
    }

    EqCmd cmd_minibot;
    /// <summary>
    /// After 5 seconds, three drop pods land at random offsets within one unit of REINFORCE, and
    /// each spawned minibot is set as stationed. Stage 1, step 0 is reported once the reinforce
    /// command has been offered.
    /// </summary>
    IEnumerator Proc_ReinforceCheck()
    {
        yield return 5f;

        SD_Cmd sd_use = null; 
        Vector2 pos = GetPosByName("REINFORCE").Value;

        for (int i = 0; i < 3; i++)
            STG.self.DoUnitCreateFX(pos + UnityEngine.Random.insideUnitCircle, new Action<Vector2>( (Vector2 wpos)=> {
                STG_Unit u = STG_Unit.CreateUnitWithCMD(cmd_minibot, Fraction.PLAYER, wpos);
                u.SetAsStationed();
            }), "U_DROPPOD_S");
        
        STG.self.event_cam.Show(pos);
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "dialogue_reinforce"));
            
        sd_use = SDBase<SD_Cmd>.dic["S_HARDCORE_REINFORCE"];
        STG.self.ui.fly_icon.DoFlyIcon(new Item(sd_use), STG.self.ui.dialogue.transform.position, () =>
        {
            cmd_reinforce = ShowCmd("S_HARDCORE_REINFORCE");
            STG.self.ui.boss_text.SetSubMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "text_ues_reinforce"), cmd_reinforce);
            RingCMD(cmd_reinforce);
            cmd_reinforce.EVENT_SKILL_CAST += OnReinforceUse;
        });

        SingletonCMN<TAManager>.self.TutProgress(this, 1, 0, GetStepTime(1));
    }

    EqCmd cmd_reinforce;
    /// <summary>
    /// Stage 1, step 1. It detaches itself, so only the first reinforce cast counts.
    /// </summary>
    void OnReinforceUse(Vector2 pos)
    {
        cmd_reinforce.EVENT_SKILL_CAST -= OnReinforceUse;
        StopRingCMD(cmd_reinforce);
        STG.self.ui.boss_text.RemoveWarningText(cmd_reinforce);

        SingletonCMN<TAManager>.self.TutProgress(this, 1, 1, GetStepTime(1));
    }

    /// <summary>
    /// Instant pickups keep this handler attached. The first non-instant one unlocks the item
    /// category, rings that item and starts listening for item use. Stage 2, step 0 is reported on
    /// every call while attached.
    /// </summary>
    void OnPickItem(SD_Cmd item, bool instant)
    {
        if (!instant)
        {
            SingletonCMN<GlobalEvent>.self.PICK_UP_ITEM -= OnPickItem;

            STG.self.ui.bottom_cmds.UnLockCate(UI_STG_BOTTOM.SHOW_MODE.ITEM);
            STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "dialogue_use_item"));

            RingCMD(item);

            SingletonCMN<GlobalEvent>.self.CMD_USE += OnItemUse;
        }
        SingletonCMN<TAManager>.self.TutProgress(this, 2, 0, GetStepTime(2));
    }

    /// <summary>
    /// Only a command with purpose ITEM_COMMON stops the ring and detaches the handler, but stage
    /// 2, step 1 is reported for any command use while attached.
    /// </summary>
    void OnItemUse(EqCmd cmd)
    {
        if (cmd.purpose == CmdPurpose.ITEM_COMMON)
        {
            StopRingCMD(cmd);
            SingletonCMN<GlobalEvent>.self.CMD_USE -= OnItemUse;
        }

        SingletonCMN<TAManager>.self.TutProgress(this, 2, 1, GetStepTime(2));
    }

    /// <summary>
    /// Stage 0, step 6. The handler detaches itself so a later wave's end does not run the training
    /// step again.
    /// </summary>
    void OnAttackWaveEnd_1(AttackWave wave)
    {
        SingletonCMN<TAManager>.self.TutProgress(this, 0, 6, GetStepTime(0));
        SingletonCMN<GlobalEvent>.self.EVENT_ATTACK_WAVE_END -= OnAttackWaveEnd_1;
        StartCoroutine(Proc_TrainBot(), null, false);
    }
    /// <summary>
    /// Unlocks the troop category and rings the minibot command, then counts each use through
    /// OnBotCreate.
    /// </summary>
    IEnumerator Proc_TrainBot()
    {
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "dialogue_wave_end_1"));
        yield return 4f;

        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "dialogue_train_troop"));

        STG.self.ui.fly_icon.DoFlyIcon(new Item(cmd_minibot.sd), STG.self.ui.dialogue.transform.position, () =>
        {
            STG.self.ui.bottom_cmds.UnLockCate(UI_STG_BOTTOM.SHOW_MODE.TROOP);
            ShowCmd(cmd_minibot.sd.name);
            RingCMD(cmd_minibot);
        });

        STG.self.ui.boss_text.SetMainMSNText(string.Format(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "text_train_troop"), bot_train_num));
        bot_train_num = 0;
        cmd_minibot.EVENT_CMD_USE += OnBotCreate;
    }

    int bot_train_num = 0;
    /// <summary>
    /// Reports stage 0, steps 7 to 9 (6 + count) and refreshes the mission text with the count. At
    /// three or more uses the second wave begins.
    /// </summary>
    void OnBotCreate(EqCmd cmd)
    {
        bot_train_num += 1;
        SingletonCMN<TAManager>.self.TutProgress(this, 0, 6 + bot_train_num, GetStepTime(0));
        STG.self.ui.boss_text.SetMainMSNText(string.Format(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "text_train_troop"), bot_train_num));
        if (bot_train_num >= 3)
        {
            StartCoroutine(Proc_OnBotCreateComplete(), null, false);
        }
    }

    /// <summary>
    /// Stops the ring and detaches OnBotCreate, then starts wave 2; StartWave raises wave_ind to 2.
    /// </summary>
    IEnumerator Proc_OnBotCreateComplete()
    {
        StopRingCMD(cmd_minibot);
        cmd_minibot.EVENT_CMD_USE -= OnBotCreate;

        StartWave("TUT2_WAVE_2");
        SingletonCMN<GlobalEvent>.self.EVENT_ATTACK_WAVE_END += OnAttackWaveEnd_2;

        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "dialogue_train_done"));
        yield return 5f;
    }

    /// <summary>
    /// Stage 0, step 10. It detaches and starts the barracks step.
    /// </summary>
    void OnAttackWaveEnd_2(AttackWave wave)
    {
        SingletonCMN<TAManager>.self.TutProgress(this, 0, 10, GetStepTime(0));
        SingletonCMN<GlobalEvent>.self.EVENT_ATTACK_WAVE_END -= OnAttackWaveEnd_2;
        StartCoroutine(Proc_BuildBarrack(), null, true);
    }

    /// <summary>
    /// The same cutscene pattern as the bunker step, aimed at BUILD_POS2, with input restored
    /// before the barracks command is shown.
    /// </summary>
    IEnumerator Proc_BuildBarrack()
    {
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "dialogue_wave_end_2"));
        yield return 4f;

        STG.self.input.enabled = false;
        STG.self.ui.SetMovieState(true);

        STG.self.fow.AddPermenentRevealer(GetPosByName("BUILD_POS2").Value, 2.5f);
        STG.self.cam.LookAt(GetPosByName("BUILD_POS2").Value, 2);

        ShowActor("MARK_BARRACK");

        yield return 2f;

        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "dialogue_build_barrack"));
        yield return 2f;
        STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "text_build_barrack"));
        STG.self.input.enabled = true;
        STG.self.ui.SetMovieState(false);

        yield return 1f;

        SD_Cmd sd_barack = SDBase<SD_Cmd>.dic["B_HARDCORE_FACTORY"];
        STG.self.ui.fly_icon.DoFlyIcon(new Item(sd_barack), STG.self.ui.dialogue.transform.position, () =>
        {
            // Two handlers are attached. Using the command reports progress, and the first unit it
            // creates starts the third wave.
            cmd_barrack = ShowCmd(sd_barack.name);
            RingCMD(cmd_barrack);
            cmd_barrack.EVENT_CMD_USE += OnBarrackUse;
            cmd_barrack.EVENT_UNIT_CREATE += OnBarrackCreate;
        });
    }
    EqCmd cmd_barrack;
    /// <summary>
    /// Stage 0, step 11, on the first use of the barracks command only.
    /// </summary>
    void OnBarrackUse(EqCmd cmd)
    {
        SingletonCMN<TAManager>.self.TutProgress(this, 0, 11, GetStepTime(0));
        cmd_barrack.EVENT_CMD_USE -= OnBarrackUse;       
        StopRingCMD(cmd_barrack);
    }

    /// <summary>
    /// Detaches on the first created unit, so wave 3 starts once.
    /// </summary>
    void OnBarrackCreate(STG_Unit u)
    {
        cmd_barrack.EVENT_UNIT_CREATE -= OnBarrackCreate;

        HideActor("MARK_BARRACK");

        STG.self.ui.boss_text.DoneWarngingText(cmd_barrack);
        StartCoroutine(Proc_Wave_3(), null, false);
    }

    /// <summary>
    /// StartWave raises wave_ind to 3, so the bar covers the final third. Two more commands are
    /// unlocked 4 seconds apart. The wave-end handler is attached only after both unlocks.
    /// </summary>
    IEnumerator Proc_Wave_3()
    {
        StartWave("TUT2_WAVE_3");

        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "dialogue_unlock_1"));

        SD_Cmd sd_fortress = SDBase<SD_Cmd>.dic["T_HARDCORE_FORTRESS"];
        STG.self.ui.fly_icon.DoFlyIcon(new Item(sd_fortress), STG.self.ui.dialogue.transform.position, () =>
        {
            ShowCmd(sd_fortress.name);
        });

        yield return 4f;

        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "dialogue_unlock_2"));
        SD_Cmd sd_heavy = SDBase<SD_Cmd>.dic["B_HARDCORE_HEAVY"];
        STG.self.ui.fly_icon.DoFlyIcon(new Item(sd_heavy), STG.self.ui.dialogue.transform.position, () =>
        {
            ShowCmd(sd_heavy.name);
        });

        yield return 4f;

        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "dialogue_use_tech"));
        SingletonCMN<GlobalEvent>.self.EVENT_ATTACK_WAVE_END += OnAttackWaveEnd_3;
    }

    /// <summary>
    /// Stage 0, step 12, the last main step, then Proc_Level_Win is started with 6.
    /// </summary>
    void OnAttackWaveEnd_3(AttackWave wave)
    {
        SingletonCMN<TAManager>.self.TutProgress(this, 0, 12, GetStepTime(0));
        SingletonCMN<GlobalEvent>.self.EVENT_ATTACK_WAVE_END -= OnAttackWaveEnd_3;
        StartCoroutine(Proc_Level_Win(6), null, false);
    }

    /// <summary>
    /// Removing a handler that is not attached does nothing for a C# event, so every global handler
    /// can be removed here whatever step was reached. Handlers on the command events are not
    /// detached here.
    /// </summary>
    public override void CleanUpLevel()
    {
        base.CleanUpLevel();
        SingletonCMN<GlobalEvent>.self.EVENT_ATTACK_WAVE_END -= OnAttackWaveEnd_1;
        SingletonCMN<GlobalEvent>.self.EVENT_ATTACK_WAVE_END -= OnAttackWaveEnd_2;
        SingletonCMN<GlobalEvent>.self.EVENT_ATTACK_WAVE_END -= OnAttackWaveEnd_3;
        SingletonCMN<GlobalEvent>.self.CMD_USE -= OnItemUse;
        SingletonCMN<GlobalEvent>.self.PICK_UP_ITEM -= OnPickItem;
        SingletonCMN<GlobalEvent>.self.EVENT_PICKABLE_GEN -= OnPickGen;
    }

    #region Loot Zone
    /// <summary>
    /// The number of boxes the loot text counts toward, shown as "n/4".
    /// </summary>
    int max_box_num = 4;
    int opened_box_num;
    /// <summary>
    /// Reveals and focuses on BOX_1 when the player enters the box zone, which is shown when wave 1
    /// starts.
    /// </summary>
    void OnBoxZone()
    {
        Vector2 box_pos = GetPosByName("BOX_1").Value;
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "dialogue_box"));
        STG.self.fow.AddPermenentRevealer(box_pos, 2.5f);
        STG.self.cam.LookAt(box_pos, 0.5f);
    }

    void OnBoxDie(STG_Unit u)
    {
        // The first box counts as 1 and schedules its hint; the "1/4" count shows from that
        // coroutine, unless a later box has been counted by then.
        if (opened_box_num == 0)
        {
            opened_box_num = 1;
            StartCoroutine(Proc_OnFirstBoxDied(u), null, false);
            return;
        }
        // Example: the second box calls the one-time teleport hint, raises the count to 2, reports
        // stage 3, step 2 and shows "2/4". At the fourth box the text switches to the complete
        // message.
        HintTeleHome();
        opened_box_num += 1;
        SingletonCMN<TAManager>.self.TutProgress(this, 3, opened_box_num, GetStepTime(3));
        if (opened_box_num >= max_box_num)
        {
            STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "dialogue_box_all_done"));
            STG.self.ui.boss_text.SetSubMSNText(string.Format(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "dialogue_box_collect"), SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "complete")), 0);
        }
        else
        {
            STG.self.ui.boss_text.SetSubMSNText(string.Format(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "dialogue_box_collect"), string.Format("{0}/{1}", opened_box_num, max_box_num)), 0);
        }
    }
    /// <summary>
    /// False by default; HintTeleHome sets it so the teleport hint is given once.
    /// </summary>
    bool teleport_after_box_hinted;
    IEnumerator Proc_OnFirstBoxDied(STG_Unit u)
    {
        yield return 4f;
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "dialogue_box_hint"));
        yield return 1f;
        // Unless a later box was counted meanwhile, the flag is reset here so that the next box
        // opened triggers HintTeleHome exactly once.
        if (opened_box_num == 1)
        {
            teleport_after_box_hinted = false;
            STG.self.ui.boss_text.SetSubMSNText(string.Format(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "dialogue_box_collect"), string.Format("{0}/{1}", opened_box_num, max_box_num)), 0);
        }

    }
    /// <summary>
    /// Stage 4, step 0. Rings the teleport command and waits for a cast, and proc_TeleHome ends the
    /// hint after 5 seconds if none comes.
    /// </summary>
    void HintTeleHome()
    {
        if (teleport_after_box_hinted)
        {
            return;
        }
        SingletonCMN<TAManager>.self.TutProgress(this, 4, 0, GetStepTime(4));
        teleport_after_box_hinted = true;
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "dialogue_hint_tele_home"));
        RingCMD(cmd_teleport);
        cmd_teleport.EVENT_SKILL_CAST += OnTeleportHome_DropBox;
        StartCoroutine(proc_TeleHome(), null, false);
    }

    IEnumerator proc_TeleHome()
    {
        yield return 5f;
        // Runs whether or not the player cast the teleport. If the cast handler already ran, the
        // handler runs a second time.
        OnTeleportHome_DropBox(UnityEngine.Vector2.zero);
    }

    /// <summary>
    /// Detaches itself, reports stage 4, step 1 and stops the ring on the teleport command.
    /// </summary>
    void OnTeleportHome_DropBox(Vector2 pos)
    {
        cmd_teleport.EVENT_SKILL_CAST -= OnTeleportHome_DropBox;
        SingletonCMN<TAManager>.self.TutProgress(this, 4, 1, GetStepTime(4));
        StopRingCMD(cmd_teleport);
    }


    #endregion

}
