/*
 * Runs a level in which five egg-group nodes must be cleared of eggs and hatched bugs.
 * DoBossNodes_Standard creates the nodes at positions BOSS1 to BOSS5 and numbers them from those
 * names. PrepareLevel uses the numbers to set enemy strength, StartLevel totals the hatch counts
 * once, and UpdateSPUI recounts on each call. It refreshes progress, the bar and the mission text
 * only when the counts change. Monster strength is 1.5 times the base value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelData_BUG_Clear_Egg : LevelData_StandardAssault
{

    public int total_hatch_num;
    public UI_LEVEL_SP_1_4 bar_egg;
    override public float monster_mul
    {
        get
        {
            return base.monster_mul * 1.5f;
        }
    }

    public override void PrepareLevel()
    {
        // Boss numbers 1 to 3 get 0.3, 0.5 and 0.7, and nodes numbered 4 or 5 keep their
        // multiplier. This runs before base preparation.
        foreach (var i in target_nodes)
            switch (i.boss_ind)
        {
                case 1: i.enemy_force_mul = 0.3f; break;
                case 2: i.enemy_force_mul = 0.5f; break;
                case 3: i.enemy_force_mul = 0.7f; break;
        }
        base.PrepareLevel();
        bar_egg = (sp_ui as UI_LEVEL_SP_1_4);
    }
    
    private int last_egg_num = 0;
    private int last_bug_num = 0;
    public override void StartLevel()
    {
        base.StartLevel();
        total_hatch_num = 0;
        // The total of eggs plus bugs across all egg groups at level start; UpdateSPUI divides by
        // it.
        foreach (var i in target_nodes)
            if (i is Node_Boss_EggGroup)
            {
                var tuple = (i as Node_Boss_EggGroup).GetHatchInfo();
                total_hatch_num += tuple.Item2;
                total_hatch_num += tuple.Item1;
            }
    }

    protected override List<MapNode> DoBossNodes_Standard(List<Inctor2> points, bool as_wave_node = true)
    {
        // Builds one egg-group node and strips the non-digits from its position name to get
        // boss_ind, e.g. "BOSS3" gives 3. It then marks the node as a target and adds it to
        // target_nodes. A name with no digits makes int.Parse throw.
        MapNode DoFinalEggNode(Inctor2 pos)
        {
            string prefab_name = "EGG_GROUP_BOSS";
            var final_boss = CreateNode(prefab_name, pos);
            if (!string.IsNullOrEmpty(dic_pos_node[final_boss.pos].name))
            {
                string num = System.Text.RegularExpressions.Regex.Replace(dic_pos_node[final_boss.pos].name, "[^0-9]+", "");
                final_boss.boss_ind = int.Parse(num);
            }
            final_boss.is_target_node = true;
            target_nodes.Add(final_boss);
            return final_boss;
        }
        // The points argument is not used. Each named position must exist, because Value on an
        // empty result throws.
        return new List<MapNode> {
        DoFinalEggNode(STG.toGrid(GetPosByName("BOSS1").Value)),
        DoFinalEggNode(STG.toGrid(GetPosByName("BOSS2").Value)),
        DoFinalEggNode(STG.toGrid(GetPosByName("BOSS3").Value)),
        DoFinalEggNode(STG.toGrid(GetPosByName("BOSS4").Value)),
        DoFinalEggNode(STG.toGrid(GetPosByName("BOSS5").Value))
        };
    }

    #region 等待&演出

    protected override IEnumerator proc_Wait()
    {
        STG.self.cam.SetOrth(3f, 0f);
        STG.self.cam.LookAt(STG.self.player_base_pos + new Vector2(0, 0.5f));
        STG.self.ui.movie.Show();
        STG.self.input.enabled = false;
        yield return 2f;
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("BUG_CLEAR_EGG", "dialogue_start_1"), -1f);
        yield return 4f;
        STG.self.ShakeScreen(STG.getScreenCenterWP(), 1f, 0.5f);
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("BUG_CLEAR_EGG", "dialogue_start_2"), -1f);
        yield return 5f;
        STG.self.ui.movie.Hide(0f);
        STG.self.input.enabled = true;
        yield return 0.5f;
        STG.self.ui.StartGameProcess();
        yield return 2f;
        SingletonCMN<SFX>.self.Play(SFX.lib.ui_map_hint, SoundChannel.UI, true);

    }


    public override void UpdateSPUI()
    {
        base.UpdateSPUI();

        int egg_num = 0;
        int bug_num = 0;
        foreach (var i in target_nodes)
            if (i is Node_Boss_EggGroup)
            {
                var tuple = (i as Node_Boss_EggGroup).GetHatchInfo();
                egg_num += tuple.Item1;
                bug_num += tuple.Item2;
            }
        // Skips all UI work when neither count has changed since the last call; both stored counts
        // start at 0, so a first count of 0 and 0 also skips.
        if (last_egg_num == egg_num && last_bug_num == bug_num)
            return;

        // This is the remaining share of the starting total, e.g. a total of 40 with 10 eggs and 5
        // bugs left gives 0.375.
        main_mission_progress = (float)(egg_num + bug_num) / (float)total_hatch_num;
        last_egg_num = egg_num;
        last_bug_num = bug_num;
        string main_msn_str = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("BUG_CLEAR_EGG", "text_clear");
        // Each count is appended only while it is above zero; when both reach zero, the text
        // becomes the clear label plus the common "complete" word.
        if (egg_num > 0)
            main_msn_str += " " + SingletonCMN<GlobalLocalization>.self.GetLocalizedString("BUG_CLEAR_EGG", "text_egg") + egg_num;
        if (bug_num > 0)
            main_msn_str += " " + SingletonCMN<GlobalLocalization>.self.GetLocalizedString("BUG_CLEAR_EGG", "text_bug") + bug_num;
        if (bar_egg != null)
        {
            bar_egg.SetEggCount(egg_num.ToString());
            bar_egg.SetMonsterCount(bug_num.ToString());
        }
        if (egg_num + bug_num > 0)
            STG.self.ui.boss_text.SetMainMSNText(main_msn_str, ConstData.GetMainMsnIcon(ConstData.MAIN_MISSION_TYPE.EGG));
        else
            STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("BUG_CLEAR_EGG", "text_clear") + SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "complete"), ConstData.GetMainMsnIcon(ConstData.MAIN_MISSION_TYPE.EGG));

    }

    protected override IEnumerator proc_Win(Vector3 pos)
    {
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("BUG_CLEAR_EGG", "dialogue_clear"), -1f);
        yield return 4f;
        STG.level_data.LevelWin();
    }

    #endregion
}
