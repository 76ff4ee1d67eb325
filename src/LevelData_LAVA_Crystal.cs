/*
 * Runs an assault level in which a set of crystal target nodes must be destroyed. PrepareLevel
 * records the starting target count, and proc_Wait plays the intro, then places a marker on each
 * target one by one. OnNodeCleard ends a target's marker, and UpdateSPUI reports destroyed targets
 * against the starting total on the bar and in mission progress.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelData_LAVA_Crystal : LevelData_StandardAssaultWave
{

    #region 初始化&子流程

    UI_LEVEL_SP_2_1 bar_crystal;
    int whole_target_node;

    protected override IEnumerator proc_Wait()
    {
        STG.self.cam.SetOrth(3f, 0f);
        STG.self.cam.LookAt(STG.toWP(target_nodes[0].pos) + new Vector2(0, 1f));
        STG.self.ui.movie.Show();
        STG.self.input.enabled = false;
        yield return 2f;
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_CRYSTAL", "dialogue_start_1"), -1f);
        yield return 4f;
        SingletonCMN<SFX>.self.Play(SFX.lib.ui_map_hint, SoundChannel.UI, true);
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_CRYSTAL", "dialogue_start_2"), -1f);
        yield return 4f;
        STG.self.ui.movie.Hide(0f);
        yield return 0.5f;
        STG.self.ui.StartGameProcess();
        STG.self.input.enabled = true;
        yield return 2f;
        STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_CRYSTAL", "text_destroy_crystal"), ConstData.GetMainMsnIcon(ConstData.MAIN_MISSION_TYPE.ASSAULT));
        SingletonCMN<SFX>.self.Play(SFX.lib.ui_map_hint, SoundChannel.UI, true);
        // Markers appear one after another with a short pause between them. Each is stored on its
        // node so it can be ended when the node is cleared.
        foreach (var i in target_nodes)
        {
            i.vfx_mark=VEffect.CreateAtPos("MARK_ENE_SMALL", STG.toWP(i.pos));
            yield return 0.5f;
        }


    }

    public override void OnNodeCleard(MapNode node)
    {
        // Membership is checked before base handling runs, and only target nodes have their marker
        // ended.
        if (target_nodes.Contains(node))
            node.vfx_mark?.End();
        base.OnNodeCleard(node);
    }

    #region UI设置

    public override void PrepareLevel()
    {
        base.PrepareLevel();
        bar_crystal = (sp_ui as UI_LEVEL_SP_2_1);
        // The starting count is kept because target_nodes shrinks as targets are cleared.
        whole_target_node = target_nodes.Count;

    }

    public override void UpdateSPUI()
    {
        base.UpdateSPUI();

        // For example, 5 targets with 2 left shows 3 of 5.
        bar_crystal.SetState(whole_target_node - target_nodes.Count, whole_target_node);
        // Progress is the cleared fraction, e.g. 2 of 5 left gives 0.6; zero targets would
        // divide by zero.
        main_mission_progress = (float)(whole_target_node - target_nodes.Count)/(float)whole_target_node;
    }
    #endregion

    protected override IEnumerator proc_Win(Vector3 pos)
    {
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_CRYSTAL", "dialogue_end"), -1f);
        yield return 4f;
        STG.level_data.LevelWin(pos);
    }

    #endregion


}
