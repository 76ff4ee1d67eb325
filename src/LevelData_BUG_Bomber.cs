/*
 * Runs an assault level with wave spawns, adding a scripted intro and a special panel that tracks
 * one artillery logic. PrepareLevel casts the shared special UI to its concrete panel, and
 * StartLevel finds the logic. UpdateSPUI reads both to show that logic's latest countdown and one
 * icon per target. Progress is counted as three minus the targets still listed, so three targets
 * are expected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelData_BUG_Bomber : LevelData_StandardAssaultWave {
  public UI_LEVEL_SP_1_3 sp_ui_1_3;
  public LevelLogic logic_active;

  public override void PrepareLevel () {
    base.PrepareLevel ();
    sp_ui_1_3 = sp_ui as UI_LEVEL_SP_1_3;
  }

  public override void StartLevel () {
    base.StartLevel ();
    foreach (var logic in logics) {
      // Takes the first logic whose action is named ARTILERY_1_3. With no match, logic_active
      // stays null and UpdateSPUI returns at once.
      if (logic.sd_level_action.name == "ARTILERY_1_3") {
        this.logic_active = logic;
        break;
      }
    }
  }

  protected override IEnumerator proc_Wait () {
    STG.self.cam.SetOrth (3);
    STG.self.cam.LookAt (STG.toWP (target_nodes[0].pos) + new Vector2 (0, 0.5f));
    target_nodes[0].PreGenerateUnit ();
    STG.self.ui.movie.Show ();
    // Input stays off through both intro dialogues and comes back before the game process starts.
    STG.self.input.enabled = false;
    yield return 2f;
    STG.self.ui.dialogue.Show (SingletonCMN<GlobalLocalization>.self.GetLocalizedString ("BUG_BOMBER" , "dialogue_start_1"));
    yield return 4f;
    STG.self.ShakeScreen (STG.getScreenCenterWP ());
    STG.self.ui.dialogue.Show (SingletonCMN<GlobalLocalization>.self.GetLocalizedString ("BUG_BOMBER" , "dialogue_start_2"));
    yield return 4f;
    STG.self.ui.movie.Hide ();
    STG.self.input.enabled = true;
    yield return 0.5f;
    STG.self.ui.StartGameProcess ();
    yield return 2f;
    SingletonCMN<SFX>.self.Play (SFX.lib.ui_map_hint, SoundChannel.UI);
    STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("BUG_BOMBER", "text_kill_bomber"), ConstData.GetMainMsnIcon(ConstData.MAIN_MISSION_TYPE.ASSAULT));
  }

  public override void Update (float delta) {
    base.Update (delta);
    // Rebuilt on every update: with two targets still listed, the hint is formatted with 1
    // destroyed.
    STG.self.ui.boss_text.SetMainMSNText (string.Format (SingletonCMN<GlobalLocalization>.self.GetLocalizedString ("BUG_BOMBER", "hint_kill_bomber"), 3 - target_nodes.Count), ConstData.GetMainMsnIcon(ConstData.MAIN_MISSION_TYPE.ASSAULT));
  }

  public override void UpdateSPUI () {
    if (logic_active == null) {
      return;
    }
    LevelBehaviour bb;
    // Reads the newest behaviour in the logic's list. An empty list falls back to the kill hint
    // with a full bar.
    if (logic_active.bb_list.Count == 0) {
      bb = null;
    } else {
      bb = logic_active.bb_list[logic_active.bb_list.Count - 1];
    }
    if (bb == null) {
      sp_ui_1_3.SetText (string.Format (SingletonCMN<GlobalLocalization>.self.GetLocalizedString ("BUG_BOMBER" , "hint_kill_bomber") , 3 - target_nodes.Count));
      sp_ui_1_3.SetBarPercent (1);
    } else {
      sp_ui_1_3.SetText (SingletonCMN<GlobalLocalization>.self.GetLocalizedString ("BUG_BOMBER" , "hint_active_next") + ConstData.GetTimeString ((int) bb.timer));
      // The bar fills as the timer falls: timer 30 of time_prepare 120 gives 1 - 0.25 = 0.75.
      sp_ui_1_3.SetBarPercent (1 - (bb.timer / bb.time_prepare));
    }
    int num = 0;
    // Icon state is 2 for a completed target, 1 once the logic's bb_ind has reached that target's
    // boss_ind, and 0 otherwise. Targets are looked up by boss_ind 1 to 3.
    for (int i = 0; i < 3; i++) {
      MapNode node = GetNodeByBossInd (i + 1);
      if (node.completed) {
        num++;
        sp_ui_1_3.SetIconState (i, 2);
      } else if (logic_active.bb_ind >= node.boss_ind) {
        sp_ui_1_3.SetIconState (i, 1);
      } else {
        sp_ui_1_3.SetIconState (i, 0);
      }
    }
    // The float cast avoids integer division: two completed targets give 2/3 ≈ 0.67 rather than 0.
    main_mission_progress = (float) num / 3;
  }

  public override void LevelWin (Vector3? event_pos = null) {
    base.LevelWin (event_pos);
  }
}
