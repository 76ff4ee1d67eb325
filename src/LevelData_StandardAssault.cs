/*
 * Builds an assault map in which destroying every target node wins the level. CreateNodes adds the
 * base, resource, monster, reward, boss and event nodes after the drop nodes from the base class.
 * OnNodeCleard removes each cleared target and starts the win sequence once the list is empty.
 * StartLevel unpauses and either plays the intro coroutine or, under the debug skip flag, starts
 * play directly.
 */
using UnityEngine;

public class LevelData_StandardAssault : LevelData_StandardBase {
  protected override void CreateNodes (LevelConfigeration conf) {
    base.CreateNodes (conf);

    // The base node must come first, because it sets start_pos, and the reward builder sorts its
    // points by distance from start_pos.
    DoBaseNode_Standard (GetNodeByType (MapEdPointType.X_HOME));
    DoResourceNodes_Standard (GetNodeByType (MapEdPointType.X_RES));
    DoMonsterNodes_Standard (GetMonsterNodes ());
    DoRewardNodes_Standard (GetNodeByType (MapEdPointType.X_REWARD), conf.stage);
    // Boss nodes become targets and, by default, wave nodes too.
    DoBossNodes_Standard (GetNodeByType (MapEdPointType.X_BOSS));
    DoSpNode_Random (GetNodeByType (MapEdPointType.X_EVENT));
  }

  

  public override void OnNodeCleard (MapNode node) {
    base.OnNodeCleard (node);
    if (node.is_target_node) {
      target_nodes.Remove (node);
      // The win is staged at the last cleared target's world position.
      if (target_nodes.Count == 0) {
        StartCoroutine (proc_Win (STG.toWP (node.pos)), null, false);
      }
    }
  }

  public override void StartLevel () {
    base.StartLevel ();
    STG.self.paused = false;
    if (STG_Debug.skip_intro) {
      STG.self.ui.StartGameProcess ();
    } else {
      StartCoroutine (proc_Wait (), null, true);
    }
  }

  protected virtual System.Collections.IEnumerator proc_Wait () {
    STG.self.cam.SetOrth (3);
    // Needs at least one target node, since the camera and unit pre-generation use
    // target_nodes[0].
    STG.self.cam.LookAt (STG.toWP (target_nodes[0].pos) + new Vector2 (0, 1));
    target_nodes[0].PreGenerateUnit ();
    STG.self.ui.movie.Show ();
    STG.self.input.enabled = false;
    yield return 2f;
    STG.self.ui.dialogue.Show (SingletonCMN<GlobalLocalization>.self.GetLocalizedString ("ASSAULT" , "dialogue_find_target"));
    yield return 4f;
    STG.self.ui.movie.Hide ();
    yield return 0.5f;
    STG.self.ui.StartGameProcess ();
    STG.self.input.enabled = true;
    yield return 2f;
    // The target mark is placed after play has started, alongside the hint sound and mission text.
    target_nodes[0].vfx_mark = VEffect.CreateAtPos ("MARK_ENE_BIG", STG.toWP (target_nodes[0].pos));
    SingletonCMN<SFX>.self.Play (SFX.lib.ui_map_hint, SoundChannel.UI);
    STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("ASSAULT", "text_destroy_target"), ConstData.GetMainMsnIcon(ConstData.MAIN_MISSION_TYPE.ASSAULT));
  }

  protected virtual System.Collections.IEnumerator proc_Win (Vector3 pos) {
    STG.self.ui.dialogue.Show (SingletonCMN<GlobalLocalization>.self.GetLocalizedString ("ASSAULT" , "dialogue_win"));
    yield return 4f;
    // Ends through the level registered on STG rather than through this instance directly.
    STG.level_data.LevelWin (pos);
  }
}
