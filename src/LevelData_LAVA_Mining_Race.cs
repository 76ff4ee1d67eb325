/*
 * Runs a mining level that is won when the METAL_TAKE logic ends while the player base still has
 * health. proc_Wait plays the intro and posts the metal-gathering mission, and node clears are
 * ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelData_LAVA_Mining_Race : LevelData_StandardAssault
{
    #region 初始化&子流程


    protected override IEnumerator proc_Wait()
    {
        STG.self.cam.SetOrth(3f, 0f);
        STG.self.cam.LookAt(STG.self.player_base_pos + new Vector2(0, 1f));
        STG.self.ui.movie.Show();
        STG.self.input.enabled = false;
        yield return 2f;
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_MINING", "dialogue_start_1"), -1f);
        yield return 4f;
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_MINING", "dialogue_start_2"), -1f);
        yield return 4f;
        STG.self.ui.movie.Hide(0f);
        yield return 0.5f;
        STG.self.ui.StartGameProcess();
        STG.self.input.enabled = true;
        yield return 2f;
        SingletonCMN<SFX>.self.Play(SFX.lib.ui_map_hint, SoundChannel.UI, true);
        STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_MINING", "text_get_metal"), ConstData.GetMainMsnIcon(ConstData.MAIN_MISSION_TYPE.RES));
    }

    protected override void OnLogicEnd(LevelLogic logic)
    {
        base.OnLogicEnd(logic);
        // Checked for each finished logic after base handling; any other logic name, or a base
        // with no health left, does not start the win.
        if (logic.sd_level_action.name == "METAL_TAKE"&&STG.self.ghp>0f)
        {
            StartCoroutine(proc_Win(STG.self.player_base_pos));
        }
    }

    /// <summary>
    /// Clearing a node triggers no handling in this level.
    /// </summary>
    public override void OnNodeCleard(MapNode node) { }

    protected override IEnumerator proc_Win(Vector3 pos)
    {
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_MINING", "dialogue_end"), -1f);
        yield return 4f;
        STG.level_data.LevelWin(pos);
    }

    #endregion

}
