/*
 * Runs a defense level that is won by outlasting every attack wave instead of destroying targets.
 * CreateNodes adds the node named by the level's def_node option at each defense point.
 * PrepareLevel then gathers the nodes standing on defense points into def_nodes. StartLevel
 * subscribes to the attack-wave-end event, and CleanUpLevel removes that subscription. When a wave
 * ends and nothing remains pending, the win sequence starts unless auto_win_wave_end is off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelData_StandardDefense : LevelData_StandardAssaultWave {
  /// <summary>
  /// When false, a finished final wave does not end the level.
  /// </summary>
  public bool auto_win_wave_end = true;
  public List<MapNode> def_nodes = new List<MapNode> ();

  protected virtual void DoDefNodes_Standard (List<Inctor2> points) {
    // Without a def_node entry in the level options, no defense nodes are created.
    if (!sd_level.po_class.Has ("def_node")) {
      return;
    }
    string node_name = sd_level.po_class.GetAsString ("def_node", "");
    for (int i = 0; i < points.Count; i++) {
      CreateNode (node_name, points[i]);
    }
  }
  protected override void CreateNodes (LevelConfigeration conf) {
    base.CreateNodes (conf);
    DoDefNodes_Standard (GetNodeByType (MapEdPointType.X_DEF));
  }

  public override void PrepareLevel () {
    base.PrepareLevel ();
    // Cleared first so that a repeated PrepareLevel does not collect the same nodes twice.
    def_nodes.Clear ();
    foreach (var mapNode in nodes) {
      if (dic_pos_node.ContainsKey (mapNode.pos)) {
        if (dic_pos_node[mapNode.pos].type == MapEdPointType.X_DEF) {
          def_nodes.Add (mapNode);
        }
      }
    }
  }
  public override void StartLevel () {
    base.StartLevel ();
    SingletonCMN<GlobalEvent>.self.EVENT_ATTACK_WAVE_END += OnAttackWaveEnd;
  }

  public override void CleanUpLevel () {
    base.CleanUpLevel ();
    SingletonCMN<GlobalEvent>.self.EVENT_ATTACK_WAVE_END -= OnAttackWaveEnd;
  }

  /// <summary>
  /// Left empty, so clearing a node neither runs the base handling nor triggers the assault win.
  /// </summary>
  public override void OnNodeCleard (MapNode node) {

  }

  protected override System.Collections.IEnumerator proc_Wait () {
    STG.self.cam.SetOrth (3);
    // The intro frames the player base, not a target.
    STG.self.cam.LookAt (STG.self.player_base_pos + new Vector2 (0, 1));
    STG.self.ui.movie.Show ();
    STG.self.input.enabled = false;
    yield return 2f;
    STG.self.ui.dialogue.Show (SingletonCMN<GlobalLocalization>.self.GetLocalizedString ("DEFENSE" , "dialogue_defense"));
    yield return 4f;
    STG.self.ui.movie.Hide ();
    yield return 0.5f;
    STG.self.ui.StartGameProcess ();
    STG.self.input.enabled = true;
    yield return 2f;
    SingletonCMN<SFX>.self.Play (SFX.lib.ui_map_hint, SoundChannel.UI);
    STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("DEFENSE", "text_defense"), ConstData.GetMainMsnIcon(ConstData.MAIN_MISSION_TYPE.DEF));
  }
  public virtual void OnAttackWaveEnd (AttackWave wave) {
    // Returns as soon as any behaviour of any logic is not marked for deletion. Otherwise it
    // returns as soon as any boss wave is not marked. Only when all are marked does the win start.
    foreach (LevelLogic logic in logics) {
      foreach (LevelBehaviour bb in logic.bb_list) {
        if (!bb.tobedel) {
          return;
        }
      }
    }
    foreach (var w in STG.self.bosses.waves) {
      if (!w.tobedel) {
        return;
      }
    }
    if (auto_win_wave_end) {
      StartCoroutine (proc_Win (STG.self.player_base_pos), null, false);
    }
  }

  protected override IEnumerator proc_Win (Vector3 pos) {
    STG.self.ui.dialogue.Show (SingletonCMN<GlobalLocalization>.self.GetLocalizedString ("DEFENSE" , "dialogue_win"));
    yield return 5f;
    // Calls LevelWin without a position, so the pos argument goes unused here.
    LevelWin ();
  }
}
