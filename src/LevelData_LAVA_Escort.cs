/*
 * Runs an escort level. PrepareLevel hides the escort bar, and StartLevel builds escort_path as a
 * list of node ids leading on from the first X_SP point. Clearing nodes does nothing in this
 * level, and OnEscortEnd starts the win sequence only while the player base has health left.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelData_LAVA_Escort : LevelData_StandardAssault
{

    #region 初始化&子流程

    public UI_LEVEL_SP_2_3 bar_train;


    public override void PrepareLevel()
    {
        base.PrepareLevel();

        bar_train = (sp_ui as UI_LEVEL_SP_2_3);
        bar_train.Hide();

    }

    public List<string> escort_path = new List<string>();

    public override void StartLevel()
    {
        base.StartLevel();
        escort_path.Clear();
        var start_pos = dic_pos_node[GetNodeByType(MapEdPointType.X_SP)[0]];
        escort_path.Add(start_pos.node_id);
        bool path_done = false;
        // This is a greedy walk: from the last node, append its first neighbour not yet on the
        // path, and stop when none is new. For example, if A links to B, B to A and C, and C to B,
        // the path is A, B, C. The visited check keeps loops from running forever.
        while (!path_done)
        {
            path_done = true;
            foreach (var i in dic_id_node[escort_path[escort_path.Count - 1]].next_pos)
                if (!escort_path.Contains(i.node_id))
                {
                    escort_path.Add(i.node_id);
                    path_done = false;
                    break;
                }
        }
    }

    public override void OnNodeCleard(MapNode node) { }

    public void OnEscortEnd()
    {
        // If the base has no health left, the escort ending starts nothing.
        if (STG.self.ghp > 0f)
        {
            StartCoroutine(proc_Win(Vector3.zero));
        }
    }

    protected override IEnumerator proc_Wait()
    {
        STG.self.cam.SetOrth(3f, 0f);
        STG.self.cam.LookAt(STG.self.player_base_pos + new Vector2(0, 1f));
        STG.self.ui.movie.Show();
        STG.self.input.enabled = false;
        yield return 2f;
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_ESCORT", "dialogue_start_1"), -1f);
        yield return 4f;
        STG.self.ui.movie.Hide(0f);
        yield return 0.5f;
        STG.self.ui.StartGameProcess();
        STG.self.input.enabled = true;
        yield return 2f;
        SingletonCMN<SFX>.self.Play(SFX.lib.ui_map_hint, SoundChannel.UI, true);
        STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_ESCORT", "text_escort"), ConstData.GetMainMsnIcon(ConstData.MAIN_MISSION_TYPE.ESCORT));
    }

    protected override IEnumerator proc_Win(Vector3 pos)
    {
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_ESCORT", "dialogue_end"), -1f);
        yield return 4f;
        STG.level_data.LevelWin();
    }

    #endregion


}
