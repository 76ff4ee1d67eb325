/*
 * Runs an assault level with crystal nodes alongside the main target. CreateNodes adds special
 * nodes at X_SP points, and PrepareLevel collects them by the level's special node name.
 * StartLevel hooks each crystal's death so it ends the first active entry of the DEATH_WAVE logic,
 * removes the crystal's marker and advances progress. proc_Wait labels the crystals, shows the
 * main target and the first crystal, and then marks them all.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelData_LAVA_Death_Wave : LevelData_StandardAssaultWave {

    List<MapNode> crystal_nodes = new List<MapNode>();
    int crystal_break = 0;

    #region 初始化&子流程

    protected override void CreateNodes(LevelConfigeration conf)
    {
        base.CreateNodes(conf);
        DoSpNode_Standard(GetNodeByType(MapEdPointType.X_SP), sd_level.node_sp);
    }

    public override void PrepareLevel()
    {
        base.PrepareLevel();
        crystal_nodes.Clear();
        crystal_break = 0;
        foreach (var i in nodes)
            if (i.sd_node.name == sd_level.node_sp)
                crystal_nodes.Add(i);
    }

    public override void StartLevel()
    {
        base.StartLevel();
        STG.self.paused = false;
        // If the level has no DEATH_WAVE logic, no crystal death handlers are attached.
        var stone_wave = logics.Find((LevelLogic x) => x.sd_level_action.name == "DEATH_WAVE");
        if (stone_wave != null)
            foreach (var i in crystal_nodes)
            {
                var node = i;
                i.core_unit.EVENT_Die += (crystal) =>
                {
                    if (stone_wave.bb_list.Count > 0)
                        stone_wave.bb_list[0].End();
                    node.vfx_mark?.End();
                    crystal_break++;
                    // Dividing by one more than the crystal count means crystals alone never reach
                    // 1; e.g. 3 crystals with 2 broken gives 0.5. LevelWin sets progress to 1.
                    main_mission_progress = crystal_break / (1f + crystal_nodes.Count);
                    STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_DEATH", "dialogue_reset"), -1f);
                };
            }
    }

    public override void LevelWin(Vector3? event_pos = null)
    {
        base.LevelWin(event_pos);
        main_mission_progress = 1f;
    }

    protected override IEnumerator proc_Wait()
    {
        foreach (var i in crystal_nodes)
            FUI_TEXT_HINT.Create(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_DEATH", "text_destroy"), FUI_TEXT_HINT.FUI_TEXT_HINT_COLOR.RED, i.core_unit, new Vector2(0f, 2.5f));
        // Needs at least one target node and one crystal node, since both lists are indexed at 0.
        STG.self.cam.LookAt(STG.toWP(target_nodes[0].pos) + new Vector2(0, 1f));
        target_nodes[0].PreGenerateUnit();
        STG.self.cam.SetOrth(3f, 0f);
        STG.self.ui.movie.Show();
        STG.self.input.enabled = false;
        yield return 2f;
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_DEATH", "dialogue_start_1"), -1f);
        yield return 3f;
        // The first crystal's area is revealed for good, and the camera zooms out to show it.
        STG.self.fow.AddPermenentRevealer(STG.toWP(crystal_nodes[0].pos), 2.5f);
        STG.self.cam.LookAt(STG.toWP(crystal_nodes[0].pos));
        STG.self.cam.SetOrth(6f, 1f);
        yield return 1f;
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_DEATH", "dialogue_start_2"), -1f);
        yield return 4f;
        STG.self.input.enabled = true;
        STG.self.ui.movie.Hide(0f);
        yield return 0.5f;
        STG.self.ui.StartGameProcess();

        yield return 2f;
        foreach (var i in crystal_nodes)
            i.vfx_mark = VEffect.CreateAtPos("MARK_ENE_SMALL", STG.toWP(i.pos));
        target_nodes[0].vfx_mark = VEffect.CreateAtPos("MARK_ENE_BIG", STG.toWP(target_nodes[0].pos));
        SingletonCMN<SFX>.self.Play(SFX.lib.ui_map_hint, SoundChannel.UI, true);
        STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_DEATH", "text_destroy_target"), ConstData.GetMainMsnIcon(ConstData.MAIN_MISSION_TYPE.ASSAULT));
    }
    #endregion

}
