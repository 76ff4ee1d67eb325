/*
 * Holds the shared build and lifecycle for standard campaign levels. Create fills the node help
 * dictionary and then calls the virtual CreateNodes, which subclasses extend after this class
 * resets the node list and adds drop nodes. PrepareLevel works on a cloned hero and sets the
 * player base from campaign HP. It also prepares the nodes, starts the mutations and scatters
 * boxes near walls. Win, loss and give-up record the campaign state and save. Only a win copies
 * the hero and base HP back into the campaign.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class LevelData_StandardBase : LevelData {
  /// <summary>
  /// Rebuilt on each PrepareLevel, with one started logic per mutation term.
  /// </summary>
  public List<MutationLogic> mutation_logics;

  public override void Create (LevelConfigeration conf) {
    base.Create (conf);

    // Runs before CreateNodes, because the boss and wave builders read dic_pos_node by node
    // position.
    CreateNodeHelpDic ();
    CreateNodes (conf);
  }
  protected virtual void CreateNodes (LevelConfigeration conf) {
    // The node list is reset here, so every subclass's CreateNodes starts from an empty list with
    // only the drop nodes in it.
    nodes = new List<MapNode> ();
    CreateDrop_Standard (GetNodeByType (MapEdPointType.DROP));
  }

  public override void PrepareLevel () {
    base.PrepareLevel ();

    STG.self.InitCmnValues ();

    // temp_hero is the working copy for this level, cloned after the tech rebuild. It is copied
    // back into cpscript.heroData only in LevelWin.
    temp_hero = new CP_HeroData ();
    cpscript.RebuildTech ();
    temp_hero.CloneFrom (cpscript.heroData, true);

    STG.self.AddCmdHeroUnit (temp_hero.cmd_hero_unit);
    temp_hero.RefCMDToSTG ();

    player_base = STG.self.BuildBD (cpscript.heroData.sd_hero.unit_base, start_pos, Fraction.PLAYER);
    player_base.unit_data.max_hp.SetDefaultValue (cpscript.ghp_max);
    // The base starts at the campaign's current HP: with ghp_max 100 and ghp_cur 70, reduced_hp is
    // 30.
    player_base.reduced_hp = player_base.unit_data.max_hp.value - cpscript.ghp_cur;
    STG.self.player_base_pos = STG.toWP (start_pos);

    // The boss index counter is reset before any node's OnPrepare runs.
    LevelLogic.BOSS_IND = 0;
    foreach (MapNode node in nodes) {
      // This loop runs after the hero and base exist and before the boxes are placed.
      // CreateBox_NearWall weights by target and wave positions and by the base's position.
      node.OnPrepare ();
    }

    mutation_logics = new List<MutationLogic> ();
    foreach (MutationTerm term in mutation_terms) {
      MutationLogic logic = new MutationLogic (term.sd_mutation);
      mutation_logics.Add (logic);
      logic.Start ();
    }

    CreateBox_NearWall ();
  }

  /// <summary>
  /// Flips each design position, then converts it to a grid point, keeping the design's order. If
  /// no point has the type, the list is empty.
  /// </summary>
  public List<Inctor2> GetNodeByType (MapEdPointType t) {
    List<Inctor2> list = new List<Inctor2> ();
    foreach (var pos in map_design.points) {
      if (pos.type == t) {
        Inctor2 point = STG.toGrid (GetFlip (pos.pos));
        list.Add (point);
      }
    }
    return list;
  }
  /// <summary>
  /// Returns the first point with that name, or null if none matches.
  /// </summary>
  protected MapDesignPos GetMapDesignPosByName (string name) {
    foreach (var pos in map_design.points) {
      if (pos.name == name) {
        return pos;
      }
    }
    return null;
  }
  /// <summary>
  /// Keeps whole design entries rather than grid points, so the monster builder can still read each
  /// entry's size type.
  /// </summary>
  protected List<MapDesignPos> GetMonsterNodes () {
    List<MapDesignPos> list = new List<MapDesignPos> ();
    foreach (var pos in map_design.points) {
      if (pos.type == MapEdPointType.X_MONSTER || pos.type == MapEdPointType.X_MONSTER_M || pos.type == MapEdPointType.X_MONSTER_S) {
        list.Add (pos);
      }
    }
    return list;
  }
  /// <summary>
  /// Only the first home point is used. With none, the result is null and start_pos is left as it
  /// was.
  /// </summary>
  protected virtual MapNode DoBaseNode_Standard(List<Inctor2> points) {
    if (points.Count == 0) {
      return null;
    }
    start_pos = points[0];
    MapNode start_node = CreateNode (sd_level.node_base, start_pos);
    return start_node;
  }
  protected virtual List<MapNode> DoResourceNodes_Standard(List<Inctor2> points) {
    List<MapNode> list = new List<MapNode> ();
    for (int i = 0; i < points.Count; i++) {
      Node_Resource node = CreateNode (sd_level.node_res, points[i], list) as Node_Resource;
    }
    return list;
  }
  protected virtual List<MapNode> DoMonsterNodes_Standard(List<MapDesignPos> points) {
    List<MapNode> list = new List<MapNode> ();
    for (int i = 0; i < points.Count; i++) {
      Node_Monster node = CreateNode ("MONSTER_NODE", GetFlip (STG.toGrid (points[i].pos)), list) as Node_Monster;
      // Scales enemy strength by size: a node with multiplier 1 keeps 1 as X_MONSTER, becomes 0.66
      // as X_MONSTER_M and 0.33 as X_MONSTER_S.
      switch (points[i].type) {
      case MapEdPointType.X_MONSTER:
        node.enemy_force_mul *= 1;
        break;
      case MapEdPointType.X_MONSTER_M:
        node.enemy_force_mul *= 0.66f;
        break;
      case MapEdPointType.X_MONSTER_S:
        node.enemy_force_mul *= 0.33f;
        break;
      }
    }
    return list;
  }

  protected virtual List<MapNode> DoNoMonsterNodes_Standard(List<Inctor2> points) {
    List<MapNode> list = new List<MapNode> ();
    for (int i = 0; i < points.Count; i++) {
      Node_Monster node = CreateNode ("MONSTER_NODE_NO_ENEMY", points[i], list) as Node_Monster;
    }
    return list;
  }

  protected virtual List<MapNode> DoBossNodes_Standard(List<Inctor2> points, bool as_wave_node = true) {
    List<MapNode> list = new List<MapNode> ();
    for (int i = 0; i < points.Count; i++) {
      string boss_node_name = sd_level.node_target;
      MapNode node = CreateNode (boss_node_name, points[i]);
      // boss_ind starts as the point's index and is replaced by the digits in the design name. For
      // example, "BOSS_2" reduces to "2", giving 2. A non-empty name with no digits leaves an
      // empty string, and int.Parse then throws.
      node.boss_ind = i;
      if (!string.IsNullOrEmpty (dic_pos_node[node.pos].name)) {
        string num = System.Text.RegularExpressions.Regex.Replace (dic_pos_node[node.pos].name, @"[^0-9]+", "");
        node.boss_ind = int.Parse (num);
      }
      node.is_target_node = true;
      node.is_wave_node = as_wave_node;
      list.Add (node);
    }
    // Every boss node becomes a target. It also becomes a wave node when as_wave_node is true,
    // which is the default.
    target_nodes.AddRange (list);
    if (as_wave_node) {
      wave_nodes.AddRange (list);
    }
    return list;
  }
  /// <summary>
  /// Builds a wave-only spawn node at each point, using the same digit rule for boss_ind as the
  /// boss builder.
  /// </summary>
  protected virtual List<MapNode> DoWaveNodes_Standard (List<Inctor2> points) {
    List<MapNode> list = new List<MapNode> ();
    for (int i = 0; i < points.Count; i++) {
      string boss_node_name = "DEFENSE_EDGE_SPAWN";
      MapNode node = CreateNode (boss_node_name, points[i]);
      node.boss_ind = i;
      if (!string.IsNullOrEmpty (dic_pos_node[node.pos].name)) {
        string num = System.Text.RegularExpressions.Regex.Replace (dic_pos_node[node.pos].name, @"[^0-9]+", "");
        node.boss_ind = int.Parse (num);
      }
      node.is_target_node = false;
      node.is_wave_node = true;
      list.Add (node);
    }
    wave_nodes.AddRange (list);
    return list;
  }
  protected virtual List<MapNode> DoRewardNodes_Standard(List<Inctor2> points, SD_Stage sd_stage) {
    // With no reward node configured for the level, the result is null and no reward node is
    // placed.
    if (string.IsNullOrEmpty (sd_level.node_reward)) {
      return null;
    }
    List<MapNode> list = new List<MapNode> ();
    WeightedList<SD_Node> wlist = new WeightedList<SD_Node> ();
    // In the ALL_RANDOM chapter, the pool holds every REWARD node with a positive weight,
    // regardless of stage. Otherwise the pool holds only the configured reward node.
    bool is_append = cpscript != null && cpscript.cp_logic.sd_chapter.name == "ALL_RANDOM";

    if (is_append || string.IsNullOrEmpty (sd_level.node_reward)) {
      string stage_name = sd_stage.name;
      foreach (var sd in SD_Node.dic.Values) {
        if (!is_append) {
          switch (sd.stage) {
          case SD_Node.STAGE_REQ.BARREN:
            if (stage_name != "BARREN") {
              continue;
            }
            break;
          case SD_Node.STAGE_REQ.LAVA:
            if (stage_name != "LAVA") {
              continue;
            }
            break;
          case SD_Node.STAGE_REQ.MACHINE:
            if (stage_name != "MACHINE") {
              continue;
            }
            break;
          }
        }

        if (sd.cate == "REWARD" && sd.weight > 0)
          wlist.Add (sd, sd.weight);
      }
    } else {
      wlist.Add (SD_Node.dic[sd_level.node_reward], 1);
      wlist.Add (SD_Node.dic[sd_level.node_reward], 1);
    }

    List<Item> world_map_node_rewards = ConstData.GenRewardNodeItem (points.Count);
    // Orders the points nearest to start_pos first. Reward nodes therefore go on the closest one
    // or two points.
    points.Sort ((Inctor2 lhs, Inctor2 rhs) => {
      return (int) (Inctor2.Distance (start_pos, lhs) - Inctor2.Distance (start_pos, rhs));
    });
    int add_count = 1;
    // ALL_RANDOM places two reward nodes and other chapters place one, so the points list must
    // hold at least that many.
    if (cpscript != null && cpscript.cp_logic.sd_chapter.name == "ALL_RANDOM") {
      add_count = 2;
    }
    for (int i = 0; i < add_count; i++) {
      SD_Node sd_reward = wlist.Get ();
      Node_Reward node = CreateNode (sd_reward.name, points[i]) as Node_Reward;
      // indexF1 counts from 1. Each node takes the reward item at its own index from the list
      // generated for all the points.
      node.indexF1 = i + 1;
      node.reward_item = world_map_node_rewards[i];
    }
    return list;
  }
  /// <summary>
  /// Pairs each point with the name at the same index, so nodeNames needs at least as many entries
  /// as points.
  /// </summary>
  protected virtual List<MapNode> DoSpNode_Standard (List<Inctor2> points, List<string> nodeNames) {
    List<MapNode> list = new List<MapNode> ();
    for (int i = 0; i < points.Count; i++) {
      MapNode node = CreateNode (nodeNames[i], points[i]);
      list.Add (node);
    }
    return list;
  }
  protected virtual List<MapNode> DoSpNode_Standard (List<Inctor2> points, string nodeName) {
    List<MapNode> list = new List<MapNode> ();
    for (int i = 0; i < points.Count; i++) {
      MapNode node = CreateNode (nodeName, points[i]);
      list.Add (node);
    }
    return list;
  }

  protected virtual void CreateBox_Standard (List<Inctor2> points) {
    for (int i = 0; i < points.Count; i++) {
      Vector2 pt = points[i].toVector ();
      // Each box is spawned as a MONSTER-faction unit.
      STG.self.CreateUnitFromSD ("BOX", pt, Fraction.MONSTER);
    }
  }
  protected virtual void CreateDrop_Standard (List<Inctor2> points) {
    for (int i = 0; i < points.Count; i++) {
      MapNode node = CreateNode ("DROP_NODE", points[i]);
    }
  }

  public override void StartLevel () {
    base.StartLevel ();
  }

  public override void LevelWin (Vector3? event_pos = null) {
    // The game and campaign states are set before base.LevelWin runs.
    STG.self.game_state = GameState.ENDING;
    cpscript.state = STG_CP_STATE.LEVEL_WIN;
    base.LevelWin (event_pos);
    if (level_reward != null) {
      final_level_rewards.Add (level_reward);
    }

    // Only a win copies the base HP and the level's hero copy back into the campaign.
    cpscript.ghp_cur = STG.self.ghp;
    cpscript.heroData.CloneFrom (temp_hero, true);

    // The purchase prompt is shown only after BUG_OUTPOST, and only when the game has not been
    // purchased.
    STG.self.ShowEndGameUI (true , false, event_pos);
    if (sd_level.name == "BUG_OUTPOST" && !SingletonCMN<GlobalObject>.self.main.game_purchased) {
          SingletonCMN<UI_Manager>.self.pop_buy_formal_edition.Show(TAManager.PURCHASE_SCENE.LEVEL_COMPLETE);
    }

    // Both the main save and the campaign save are written.
    SingletonCMN<GlobalObject>.self.Save_Main ();
    SingletonCMN<GlobalObject>.self.Save_CP ();
  }
  public override void LevelLose (Vector3? event_pos = null) {
    // Unlike a win, a loss leaves the campaign hero and base HP untouched and marks the campaign
    // failed.
    base.LevelLose (event_pos);
    STG.self.game_state = GameState.ENDING;
    cpscript.state = STG_CP_STATE.CP_FAILED;
    STG.self.ShowEndGameUI (false, false, event_pos);
    SingletonCMN<GlobalObject>.self.Save_Main ();
    SingletonCMN<GlobalObject>.self.Save_CP ();
  }

  public override void OnGiveUp () {
    base.OnGiveUp ();
    // Giving up fails the current campaign, saves, and returns to the CPMENU scene.
    SingletonCMN<GlobalObject>.self.cur_compaign.state = STG_CP_STATE.CP_FAILED;
    SingletonCMN<GlobalObject>.self.Save_Main ();
    SingletonCMN<GlobalObject>.self.Save_CP ();
    SceneManager.LoadScene ("CPMENU");
  }

  protected virtual List<MapNode> DoSpNode_Random(List<Inctor2> points) {
    List<MapNode> list = new List<MapNode> ();

    var wlist = new WeightedList<string> ();
    wlist.default_value = "SP_NODE_SHOP";

    // The pool holds every SP-category node with a positive weight.
    foreach (var sd in SD_Node.dic.Values) {
      if (sd.cate == "SP" && sd.weight > 0)
        wlist.Add (sd.name, sd.weight);
    }

    for (int i = 0; i < points.Count; i++) {
      string name = wlist.GetRemove();
      // When event_node_override is set, it replaces every drawn name, but the draw itself still
      // happens.
      if (!string.IsNullOrEmpty(event_node_override)) {
        name = event_node_override;
      }

      MapNode node = CreateNode (name, points[i]);
      list.Add (node);
    }
    return list;
  }

  protected void CreateBoxUnit () {
    int num_bigBox = 1;
    int num_createBigBox = 0;
    for (int i = 0; i < box_poses.Count; i++) {
      Vector2 pos = box_poses[i];
      bool has_big = false;
      if (UnityEngine.Random.value < (num_bigBox - num_createBigBox) / (box_poses.Count - i)) {
        has_big = true;
      }

      if (!has_big) {
        STG.self.CreateUnitFromSD ("BOX", pos, Fraction.MONSTER);
      }
      else {
        // Big boxes get their reward effect flagged as big after spawning.
        STG.self.CreateUnitFromSD("BOX_BIG", pos, Fraction.MONSTER).effect_host.GetEffect<Effect_UNIT_BOX_Reward>().is_big = true;
      }
    }
  }

  /// <summary>
  /// Picks up to five box spots on ground tiles that sit one tile in from a wall. The weighting
  /// favours spots far from design points, targets and waves, and close to the player base. After
  /// each pick, nearby candidates are damped so the boxes spread out.
  /// </summary>
  protected void CreateBox_NearWall () {
    box_poses.Clear();
    Inctor2[] poses_near_wall = {
      new Inctor2 (2, 0), new Inctor2 (1, 1), new Inctor2 (1, -1), new Inctor2 (0, 2), new Inctor2 (0, -2),
      new Inctor2 (-1, 1), new Inctor2 (-1, -1), new Inctor2 (-2, 0),
    };
    var poses = new List<Inctor2>();
    foreach (var kv in map_design.tiles) {
      if (kv.Value.eva == MapDesignTileEva.GROUND) {
        int sum = 0;
        foreach (var d in Inctor2.DIRS) {
          var p = d + kv.Key;
          // This first pass counts non-ground or missing neighbours in Inctor2.DIRS. Only tiles
          // where this count is 0 go on to the second pass.
          if (!map_design.tiles.ContainsKey (p) || map_design.tiles[p].eva != MapDesignTileEva.GROUND) {
            sum++;
          }
        }
        if (sum <= 0) {
          // This second pass checks the eight offsets two steps out. A tile qualifies when one of
          // them is a wall or off the map, meaning it touches no wall but is one tile away from
          // one.
          foreach (var d in poses_near_wall) {
            var p = d + kv.Key;
            if (!map_design.tiles.ContainsKey (p) || map_design.tiles[p].eva != MapDesignTileEva.GROUND) {
              sum++;
            }
          }
          if (sum > 0) {
            poses.Add (kv.Key);
          }
        }
      }
    }

    float dis = Mathf.Max (map_design.map_size_x, map_design.map_size_y);
    float restrict_dis = 7;
    int num_of_BOX = 5;

    var wlist = new WeightedList<Inctor2>();
    foreach (var p in poses) {
      Inctor2 pos = GetFlip (p);
      float w = 1;

      // The weight starts as the distance to the nearest design point, or 1 if there are none.
      float min = float.MaxValue;
      foreach (var pt in map_design.points) {
        float val = Inctor2.Distance (pos, STG.toGrid (pt.pos));
        if (min > val)
          min = val;
      }
      if (min != float.MaxValue)
        w = min;

      min = float.MaxValue;
      foreach (var pt in target_nodes) {
        float val = Inctor2.Distance (pos, pt.pos);
        if (min > val)
          min = val;
      }
      foreach (var pt in wave_nodes) {
        float val = Inctor2.Distance (pos, pt.pos);
        if (min > val)
          min = val;
      }
      if (min != float.MaxValue)
        w += min * 2;

      if (player_base != null) {
        float val = Inctor2.Distance (player_base.bd_pos, pos);
        // The base term favours spots inside a third of the map size. On a 30-tile map, a spot 15
        // away adds (10 - 15) * 2 = -10, so 16 becomes 6.
        w += (dis / 3 - val) * 2;
      }

      // The 0.1 floor keeps every candidate pickable.
      if (w < 0.1)
        w = 0.1f;
      wlist.Add (p, w);
    }

    for (int k = 0; k < num_of_BOX; k++) {
      if (wlist.items.Count <= 0) {
        break;
      }
      Inctor2 p = wlist.GetRemove ();
      // The picked grid point is flipped back and converted to a world position.
      box_poses.Add (STG.toWP (GetFlip (p)));
      foreach (var kv in wlist.items) {
        var dis2 = Inctor2.Distance (kv, p);
        // Candidates within 7 of a pick are scaled by distance/7. One at 3.5 has its weight
        // halved, and one on the same tile drops to 0.
        if (dis2 < restrict_dis) {
          wlist.MulWeight (kv, dis2 / restrict_dis);
        }
      }
    }

    CreateBoxUnit ();
  }
}
