/*
 * Holds the full state of one playable level: which level definition, stage, difficulty, mutations
 * and map it uses, the live map nodes and level logics, and the run statistics that feed the
 * score. A level is built either by Create from a configuration or by LoadOb from a save. Both
 * rebuild map_design through LoadMap and need sd_level set first. PrepareLevel then lays terrain,
 * units, camera bounds and visuals into the STG.self scene, StartLevel launches one LevelLogic per
 * configured action, and Update drives nodes, logics and effects each frame. LevelWin, LevelLose
 * and OnLevelRestart end or reset a run through CleanUpLevel. The second half turns map design
 * points into flipped coordinates, pools of spawn cells and routes over the node graph held in
 * dic_id_node.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Coroutine support comes from CoroutineObject: Update calls base.Update, and OnLevelRestart stops
/// all coroutines. Persistence is the explicit key-by-key pair SaveOb/LoadOb, whose keys must stay
/// in step.
/// </summary>
public class LevelData : CoroutineObject, ISaveData
{

    /// <summary>
    /// Must be assigned before monster_mul, Update or CleanUpLevel run. It supplies the campaign
    /// progress and difficulty index for monster_mul and the effect host that is updated every
    /// frame and cleared on cleanup.
    /// </summary>
    public CPScript cpscript;

    /// <summary>
    /// Saved as an enum and put back to NORMAL by OnLevelRestart; LoadOb falls back to NORMAL when
    /// the key is missing.
    /// </summary>
    [MustSave]
    public LevelDataState state = LevelDataState.NORMAL;

    /// <summary>
    /// SaveOb writes each entry as a raw Vector2 object, and LoadOb reads them back with a Vector2
    /// cast in its foreach.
    /// </summary>
    [MustSave]
    public List<Vector2> box_poses = new List<Vector2>();


    /// <summary>
    /// Every live MapNode of the level. CreateNode appends here, LoadOb rebuilds the list from the
    /// save, Update ticks each entry, and CleanUpLevel and OnLevelRestart notify each one.
    /// </summary>
    [MustSave]
    public List<MapNode> nodes = new List<MapNode>();
    /// <summary>
    /// Subset of nodes whose is_target_node flag is set; LoadOb adds to it while loading nodes, and
    /// OnLevelRestart clears and refills it from nodes.
    /// </summary>
    public List<MapNode> target_nodes = new List<MapNode>();
    /// <summary>
    /// Subset of nodes whose is_wave_node flag is set, filled the same way as target_nodes.
    /// </summary>
    public List<MapNode> wave_nodes = new List<MapNode>();
    /// <summary>
    /// Pool of candidate grid cells for the GetRandomSite family. AddNodeTypeToPool fills it with
    /// flipped cells, and each getter removes the cell it returns, so a cell is handed out at most
    /// once per pool entry.
    /// </summary>
    protected List<Inctor2> all_pos = new List<Inctor2>(); 

    // 以网格坐标为索引的节点信息
    public Dictionary<Inctor2, MapDesignPos> dic_pos_node = new Dictionary<Inctor2, MapDesignPos>();
    // 以节点id为索引的节点信息
    public Dictionary<string, MapDesignPos> dic_id_node = new Dictionary<string, MapDesignPos>();

    /// <summary>
    /// Running level logics; Update drops a logic once its bb_list is empty after an update, and
    /// OnLevelRestart ends and clears them all.
    /// </summary>
    public List<LevelLogic> logics = new List<LevelLogic>();

    [MustSave]
    public SD_Stage stage;

    [MustSave]
    public string play_id;

    [MustSave]
    public SD_Level sd_level;


    [MustSave]
    public int level_diff;
    [MustSave]
    public int rel_level_diff;


    [MustSave]
    public List<MutationTerm> mutation_terms = new List<MutationTerm>();


    [MustSave]
    public Item level_reward;
    [MustSave]
    public List<Item> final_level_rewards = new List<Item>();

    public LevelMonsterInfo level_monster;

    /// <summary>
    /// Example: 10 kills give 70, a 900 s play gives 1200 − 900 = 300, and one side mission
    /// finished at 400 s gives 200, for a total of 570.
    /// </summary>
    public float total_score
    {
        get
        {
            return score_monster + score_time + score_mission;
        }
    }

    /// <summary>
    /// Fixed 7 points per killed unit.
    /// </summary>
    public float score_monster
    {
        get
        {
            return unit_killed * 7;
        }
    }

    /// <summary>
    /// Time bonus from a 1200 s budget (20 × 60), clamped at 0. It reads the live
    /// STG.self.played_time while a battle instance exists, otherwise the saved level_play_time.
    /// Example: 1500 s played gives 0.
    /// </summary>
    public float score_time
    {
        get
        {
            if (STG.self == null)
            {
                return Mathf.Max(0, 20 * 60 - level_play_time);
            }
            else
            {
                return Mathf.Max(0, 20 * 60 - STG.self.played_time);
            }
        }
    }

    /// <summary>
    /// Side mission i is measured against an allowance of 600 + 300·i seconds, and the result is
    /// not clamped. Example: times [400, 1000] give (600 − 400) + (900 − 1000) = 100, so a late
    /// mission lowers the score.
    /// </summary>
    public float score_mission
    {
        get
        {
            float n = 0;
            for (int i = 0; i < side_mission_times.Count; i++)
            {
                n += (i * 300 + 600) - side_mission_times[i];
            }

            return n;
        }
    }

    [DontSave]
    public string event_node_override = "";

    public MapDesign map_design;

    [MustSave]
    public string map_name;
    [MustSave]
    public MapFlipStrategy map_flip = MapFlipStrategy.NONE;

    [MustSave]
    public string level_visual;

    /// <summary>
    /// Grid cell used as the reference point by SortListByLenToBase, and so by GetFirstSite and the
    /// closest/farthest site pickers.
    /// </summary>
    [MustSave]
    public Inctor2 start_pos;

    [MustSave]
    public bool skip_reward = false;

    public CP_HeroData temp_hero;

    public STG_Unit player_base;


    /// <summary>
    /// Reset to 0 at the start of PrepareLevel.
    /// </summary>
    public int encoutered_res_node;


    [MustSave]
    public float main_mission_progress;

    [MustSave]
    public float side_mission_progress;
    /// <summary>
    /// One finish time per completed side mission, in order; score_mission uses the list index as
    /// the mission index.
    /// </summary>
    [MustSave]
    public List<float> side_mission_times = new List<float>();

    [MustSave]
    public float unit_created;

    [MustSave]
    public float unit_killed;

    [MustSave]
    public float unit_lost;

    [MustSave]
    public float resource_point_lost;

    [MustSave]
    public float metal_get;

    [MustSave]
    public float metal_used;

    [MustSave]
    public float item_get;

    [MustSave]
    public float item_used;

    /// <summary>
    /// Set from STG.self.played_time when the level is won or lost, and used by score_time when no
    /// battle instance exists.
    /// </summary>
    [MustSave]
    public float level_play_time = 0;

    /// <summary>
    /// Non-null only after PrepareLevel instantiates a special UI; while it is set, Update calls
    /// UpdateSPUI every frame.
    /// </summary>
    public UI_LEVEL_SP_UI sp_ui;

    /// <summary>
    /// Reads cpscript, so cpscript must be set before this property is read.
    /// </summary>
    public virtual float monster_mul
    {
        get
        {
            return ConstData.GetMonsterForceMultipiler(cpscript.cp_logic.level_completed, cpscript.diff_ind);
        }
    }

    /// <summary>
    /// Convenience overload that fills a LevelConfigeration. sd_level, map_name and map_flip are
    /// set only when sd_level_name names a known level; stage and cp_diff are copied as given.
    /// </summary>
    public virtual void Create(string sd_level_name = null, SD_Stage stage = null, int stage_ind = 0, int cp_diff = 1, MapFlipStrategy flip = MapFlipStrategy.RANDOM)
    {
        LevelConfigeration conf = new LevelConfigeration();
        conf.cp_diff = cp_diff;

        conf.stage = stage;

        if (SDBase<SD_Level>.Has(sd_level_name))
        {
            conf.sd_level = SDBase<SD_Level>.dic[sd_level_name];
            if (conf.sd_level.map == "RD")
            {
                // For generated ("RD") levels the map name is just a random integer string.
                // LoadMap builds such maps with MapGen and does not look the name up.
                conf.map_name = UnityEngine.Random.Range(int.MinValue, int.MaxValue).ToString();
            }
            else
            {
                // For fixed maps, a random map matching the level's map key is chosen by
                // MapManager, and only its name is kept; LoadMap resolves it again with
                // GetMapByName.
                conf.map_name = SingletonCMN<MapManager>.self.GetRandomMap(conf.sd_level.map).name;
            }

            conf.map_flip = flip;
        }

        Create(conf);
    }

    public virtual void Create(LevelConfigeration conf)
    {
        this.stage = conf.stage;
        this.sd_level = conf.sd_level;
        // level_diff is one above the relative difficulty, e.g. relative_diff 0 gives level_diff 1
        // and rel_level_diff 0.
        this.level_diff = conf.relative_diff + 1;
        this.rel_level_diff = conf.relative_diff;


        if (conf.sd_level != null)
        {
            level_visual = conf.sd_level.visual;
        }

        // Replaced with a new list rather than cleared, so a previously handed-out list is left
        // untouched.
        final_level_rewards = new List<Item>();


        // 这里生成地图(网, 源, 核, 敌) (我, 资源点, 连接器)
        this.map_name = conf.map_name;
        // LoadMap reads sd_level.map to choose between generation and a stored map, so sd_level
        // has to be assigned before this call.
        LoadMap(map_name);
        this.map_flip = conf.map_flip;
        // Map flip is stored before the "flip" check, and the check overrides it with NONE;
        // otherwise a RANDOM value set here is rolled below.
        if(sd_level.po_class.GetAsBool("flip", true) == false)
        {
            map_flip = MapFlipStrategy.NONE;
        }else
        if (map_flip == MapFlipStrategy.RANDOM)
        {
            // Random.Range with int bounds excludes the upper bound, so this picks an enum value
            // by its integer 0 through 5.
            map_flip = (MapFlipStrategy)UnityEngine.Random.Range(0, 6);
        }

        SD_Group g = SD_Group.GetGroup(sd_level.name);
        if (g == null)
        {
            UnityEngine.Debug.LogWarning($"当前{sd_level.name}关卡不存在group配置");
        }
        else
        {
            // level_monster is only replaced when a group configuration exists; with none, the
            // warning above is logged and the field keeps its earlier value.
            level_monster = LevelMonsterInfo.GenLevelMonsterInfo(g);
        }

        // Runs after sd_level is set because the terms come from sd_level.mutations.
        CreateMutationTerms();

        // A per-run identifier built from the device id, the current local time text and a random
        // integer. SaveOb and LoadOb carry it, so a loaded level keeps the id it was created with.
        play_id = SingletonCMN<TAManager>.self.GetDeviceID() + System.DateTime.Now.ToString() + UnityEngine.Random.Range(int.MinValue, int.MaxValue).ToString();
    }

    /// <summary>
    /// Linear search of STG.self.unit_groups; returns the first group with a matching name, or
    /// null.
    /// </summary>
    protected UnitGroup GetUnitGroup(string name)
    {
        foreach(var g in STG.self.unit_groups)
        {
            if(g.name == name)
            {
                return g;
            }
        }
        return null;
    }

    /// <summary>
    /// Rebuilds the list from sd_level.mutations. Null or empty names are skipped, and every other
    /// name is looked up in SDBase&lt;SD_Mutation&gt;.dic.
    /// </summary>
    protected virtual void CreateMutationTerms()
    {
        mutation_terms = new List<MutationTerm>();
        for (int i = 0; i < sd_level.mutations.Length; i++)
        {
            string mut_name = sd_level.mutations[i];
            if (!string.IsNullOrEmpty(mut_name))
            {
                SD_Mutation info = SDBase<SD_Mutation>.dic[mut_name];
                AddMutationTerm(info);
            }
        }
    }

    /// <summary>
    /// A null definition is logged as an error and adds nothing; otherwise a new term wraps the
    /// definition and is appended.
    /// </summary>
    public void AddMutationTerm(SD_Mutation sd_mut)
    {
        if (sd_mut == null)
        {
            UnityEngine.Debug.LogError($"AddMutationTerm mut is null");
            return;
        }

        MutationTerm term = new MutationTerm(sd_mut);
        mutation_terms.Add(term);
    }

    /// <summary>
    /// Writes each persisted field under a fixed string key that LoadOb must read back under the
    /// same name; rewards go under "final_rewards". sd_level and stage are stored by name, so both
    /// must be non-null here. Mutations, nodes and rewards are stored through their own save calls.
    /// map_design is not written: LoadOb rebuilds it from map_name.
    /// </summary>
    public virtual DynOb SaveOb()
    {
        DynOb ob = new DynOb();

        ob.SetKey("state", state);
        ob.SetKey("sd_level", sd_level.name);
        ob.SetKey("level_diff", level_diff);
        ob.SetKey("rel_level_diff", rel_level_diff);
        ob.SetKey("stage", stage.name);
        List<object> obs = new List<object>();


        foreach (MutationTerm mut in mutation_terms)
        {
            obs.Add(mut.SaveOb());
        }
        ob.SetKey("mutations", obs);
        ob.SetKey("map_name", map_name);
        ob.SetKey("map_flip", map_flip);
        ob.SetKey("level_visual", level_visual);
        List<object> pos_obs = new List<object>();
        foreach (var s in box_poses)
        {
            pos_obs.Add(s);
        }
        ob.SetKey("box_poses", pos_obs);
        List<object> node_obs = new List<object>();
        foreach (var s in nodes)
        {
            node_obs.Add(s.SaveOb());
        }
        ob.SetKey("nodes", node_obs);
        ob.SetKey("start_pos", start_pos);
        // The key is written only when a reward exists; LoadOb treats a missing key as no reward.
        if (level_reward != null)
        {
            ob.SetKey("level_reward", level_reward.SAVE());
        }

        List<object> fina_res = new List<object>();
        foreach(var it in final_level_rewards)
        {
            fina_res.Add(it.SAVE());
        }
        ob.SetKey("final_rewards", fina_res);

        ob.SetKey("play_id", play_id);
        ob.SetKey("skip_reward", skip_reward);
        ob.SetKey("main_mission_progress", main_mission_progress);
        ob.SetKey("side_mission_progress", side_mission_progress);
        ob.SetKey("side_mission_times", side_mission_times);
        ob.SetKey("unit_created", unit_created);
        ob.SetKey("unit_killed", unit_killed);
        ob.SetKey("unit_lost", unit_lost);
        ob.SetKey("resource_point_lost", resource_point_lost);
        ob.SetKey("metal_get", metal_get);
        ob.SetKey("metal_used", metal_used);
        ob.SetKey("item_get", item_get);
        ob.SetKey("item_used", item_used);
        ob.SetKey("level_play_time", level_play_time);
        return ob;
    }

    /// <summary>
    /// Restores the fields written by SaveOb. The order matters: sd_level must be set before
    /// LoadMap, and map_flip and map_design must both be set before CreateNodeHelpDic, whose
    /// indexes are keyed by flipped grid cells.
    /// </summary>
    public virtual void LoadOb(DynOb ob)
    {
        this.state = ob.GetKey_Enum("state", LevelDataState.NORMAL);
        string s = ob.GetKey_String("sd_level", "");
        this.sd_level = SDBase<SD_Level>.dic[s];
        this.level_diff = ob.GetKey_Int("level_diff", 0);
        this.rel_level_diff = ob.GetKey_Int("rel_level_diff", 0);
        string ss = ob.GetKey_String("stage", "");
        // The stage is only replaced when the saved name is still a known stage; otherwise the
        // field keeps its current value.
        if (SDBase<SD_Stage>.Has(ss))
        {
            this.stage = SDBase<SD_Stage>.dic[ss];
        }

        mutation_terms = new List<MutationTerm>();
        foreach (object obj in ob.GetKey_List("mutations"))
        {
            MutationTerm mut = new MutationTerm();
            mut.LoadOb(obj as DynOb);
            mutation_terms.Add(mut);
        }

        // Cleared first so that a save without the key yields no reward rather than a stale one.
        level_reward = null;
        if (ob.HasKey("level_reward"))
        {
            level_reward = Item.LOAD(ob.GetKey_Obj("level_reward"));
        }

        map_name = ob.GetKey_String("map_name", "");
        map_flip = ob.GetKey_Enum("map_flip", MapFlipStrategy.NONE);
        level_visual = ob.GetKey_String("level_visual", "");

        // map_design is rebuilt here from map_name and the level definition, not read from the
        // save.
        LoadMap(map_name);



        box_poses = new List<Vector2>();
        foreach (Vector2 v in ob.GetKey_List("box_poses"))
        {
            box_poses.Add(v);
        }

        nodes = new List<MapNode>();
        foreach (object o in ob.GetKey_List("nodes"))
        {
            MapNode node = MapNode.LOAD(o as DynOb);
            // MapNode.LOAD is given only the node's data, so the back reference to this level is
            // set here.
            node.leveldata = this;
            nodes.Add(node);
            if (node.is_target_node)
            {
                target_nodes.Add(node);
            }
            if (node.is_wave_node)
            {
                wave_nodes.Add(node);
            }
        }

        // Built only after the nodes and the map are loaded, because GetNodeById and the path
        // functions depend on these indexes.
        CreateNodeHelpDic();

        final_level_rewards = new List<Item>();
        foreach (object o in ob.GetKey_List("final_rewards"))
        {
            final_level_rewards.Add(Item.LOAD(o as DynOb));
        }

        start_pos = ob.GetKey_Inctor("start_pos");

        var info = SD_Group.GetGroup(sd_level.name);
        if (info == null)
        {
            Debug.LogWarning($"当前{sd_level.name}关卡不存在group配置");
        }
        // The monster info is regenerated from the group configuration, not restored from the
        // save.
        level_monster = LevelMonsterInfo.GenLevelMonsterInfo(info);

        play_id = ob.GetKey_String("play_id", "");
        skip_reward = ob.GetKey_Bool("skip_reward", false);
        main_mission_progress = ob.GetKey_Float("main_mission_progress", 0);
        side_mission_progress = ob.GetKey_Float("side_mission_progress", 0);
        side_mission_times = ob.GetKey_List<float>("side_mission_times");
        unit_created = ob.GetKey_Float("unit_created", 0);
        unit_killed = ob.GetKey_Float("unit_killed", 0);
        unit_lost = ob.GetKey_Float("unit_lost", 0);
        resource_point_lost = ob.GetKey_Float("resource_point_lost", 0);
        metal_get = ob.GetKey_Float("metal_get", 0);
        metal_used = ob.GetKey_Float("metal_used", 0);
        item_get = ob.GetKey_Float("item_get", 0);
        item_used = ob.GetKey_Float("item_used", 0);
        level_play_time = ob.GetKey_Float("level_play_time", 0);
    }

    /// <summary>
    /// Must run after map_design and map_flip are in place, and after STG.self exists. It ends by
    /// raising the level-prepared event, after terrain, units, camera bounds, special UI and
    /// visuals are set.
    /// </summary>
    public virtual void PrepareLevel()
    {
        encoutered_res_node = 0;
        // 这里布置地图需要的野怪和基地
        STG.self.SetupTerrain(map_design);
        // The nav mesh is built between terrain setup and rendering, so SetupUnits only spawns
        // units once the terrain and nav mesh exist.
        STG.self.CreateNavMesh();
        STG.self.RenderTerrain();
        SetupUnits(map_design);



        // 设置地图拖拽边界
        float cam_x = map_design.cam_size_x / 2 + 4;
        float cam_y = map_design.cam_size_y / 2 + 4;
        // Camera bounds are half the design camera size plus a margin of 4, swapped for quarter
        // turns. Example: cam size 40 × 20 gives ±24 by ±14, and ROT_90 gives ±14 by ±24.
        if (map_flip == MapFlipStrategy.ROT_90 || map_flip == MapFlipStrategy.ROT_270)
        {
            float tmp = cam_x;
            cam_x = cam_y;
            cam_y = tmp;
        }
        Vector2 left_down = new Vector2(-cam_x, -cam_y);
        Vector2 right_up = new Vector2(cam_x, cam_y);

        STG.self.input.SetMapBound(left_down, right_up);

        // special_ui is a Resources path to a prefab placed under the center UI canvas. Setting
        // sp_ui here is what makes Update start calling UpdateSPUI.
        if (sd_level.special_ui != "")
        {
            GameObject go = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>(sd_level.special_ui), STG.self.ui.cg_center.transform);
            sp_ui = go.GetComponent<UI_LEVEL_SP_UI>();
            sp_ui.Show();
        }

        // Visual priority: the level's own level_visual, then the map's default_visual, then a
        // random weather for the stage. A configured name that is not a known visual is skipped
        // without any fallback.
        if (!string.IsNullOrEmpty(level_visual))
        {
            if (SDBase<SD_Level_Visual>.Has(level_visual))
            {
                SD_Level_Visual wt = SDBase<SD_Level_Visual>.dic[level_visual];
                STG.self.DoLevelVisual(wt);
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(map_design.default_visual))
            {
                if (SDBase<SD_Level_Visual>.Has(map_design.default_visual))
                {
                    SD_Level_Visual wt = SDBase<SD_Level_Visual>.dic[map_design.default_visual];
                    STG.self.DoLevelVisual(wt);
                }
            }
            else
            {

                // The randomly chosen visual's name is stored in level_visual, so a save made
                // afterwards reproduces the same visual.
                SD_Level_Visual wt = SD_Level_Visual.GetRandomWeather(this.stage.name);
                STG.self.DoLevelVisual(wt);
                level_visual = wt.name;
            }
        }

        SingletonCMN<GlobalEvent>.self.EVNET_LEVEL_PREPARED?.Invoke();
    }


    // 单位组全都在这里生成, 不会在下面生成单位组
    public void SetupUnits(MapDesign map)
    {
        // 单位组仍然需要, 因为mission需要
        Dictionary<string, UnitGroup> groups = new Dictionary<string, UnitGroup>();
        // Each design group becomes a new UnitGroup registered in STG.self.unit_groups and keyed
        // by name locally. Dictionary.Add throws on a repeated group name.
        foreach (MapDesignUnitGroup group in map.groups)
        {
            UnitGroup unit_group = new UnitGroup();
            unit_group.name = group.name;
            STG.self.unit_groups.Add(unit_group);
            groups.Add(group.name, unit_group);
            // 快速重新生成怪物组
            if (group.rd_unit == true)
            {
                // Monster groups marked for random units are filled with generated defenders sized
                // by group.force, placed around the flipped group position within group.radius.
                if (group.fraction == Fraction.MONSTER)
                {
                    List<STG_Unit> stg_Units = MonsterGenAdvanced.CreateGuradUnits(MonsterGenAdvanced.GenMonsterGroupComplex(this, group.force, GROUP_TYPE.DEF), GetFlip(group.wpos), group.radius, 5);
                    unit_group.AddUnit(stg_Units);
                }
            }

            // The handler spawns a pickable at the position of the unit passed with the group's
            // all-die event.
            if (group.gen_pickable)
            {
                unit_group.EVENT_ALL_DIE += (unit) =>
                {
                    Pickable.GenPickable(unit.transform.position);
                };
            }
        }
        // Units are created after all groups exist, so a unit's group name can be resolved. A unit
        // whose group is not among map.groups makes the dictionary indexer throw.
        foreach (MapDesignUnit unit in map.units)
        {
            STG_Unit u = CreateUnitFormMapDesignUnit(unit);
            if (unit.group != null)
            {
                groups[unit.group.name].AddUnit(u);
            }
        }
    }

    /// <summary>
    /// Spawns a design unit at its flipped position. For player troops only, it either marks the
    /// unit as stationed or registers it with the command system; all other units are returned as
    /// created.
    /// </summary>
    public STG_Unit CreateUnitFormMapDesignUnit(MapDesignUnit mdu)
    {
        STG_Unit unit = STG.self.CreateUnitFromSD(mdu.sd_name, GetFlip(mdu.wpos), mdu.fraction);
        // HINT: 设置玩家单位自动寻敌
        if (mdu.fraction == Fraction.PLAYER &&
            SDBase<SD_UNIT>.dic[mdu.sd_name].unit_type == UNIT_TYPE.TROOP)
        {
            if (mdu.station == true)
            {
                unit.SetAsStationed();
            }
            else
            {
                STG.self.command.RegUnit(unit);
            }
        }

        return unit;
    }

    /// <summary>
    /// Clears pending final rewards and appends one LevelLogic per non-empty action name in
    /// sd_level.actions. It does not clear logics, so calling it twice without a restart runs each
    /// action twice.
    /// </summary>
    public virtual void StartLevel()
    {
        final_level_rewards.Clear();
        foreach (string act_name in this.sd_level.actions)
        {
            if (!string.IsNullOrEmpty(act_name))
            {
                LevelLogic logic = new LevelLogic();
                logic.level = this;
                logic.Init(SDBase<SD_Level_Action>.dic[act_name]);
                logics.Add(logic);
            }
        }
    }

    /// <summary>
    /// Per-frame order: coroutines, special UI, every node, then level logics (only while the game
    /// state is START), and finally the effect host.
    /// </summary>
    public override void Update(float delta)
    {
        base.Update(delta);
        if(sp_ui!=null) {
            UpdateSPUI();
        }
        if (nodes != null)
        {
            foreach (MapNode node in this.nodes)
            {
                node.OnUpdate();
            }
        }

        if (STG.self.game_state == GameState.START)
        {
            // Iterating backwards lets RemoveAt drop finished logics without skipping the next
            // one. Example: with [A, B, C], removing C at i = 2 leaves B still at index 1. Logics
            // appended during an update are not visited until the next frame.
            for (int i = logics.Count - 1; i >= 0; i--)
            {
                logics[i].OnGameUpdate();
                if (logics[i].bb_list.Count == 0)
                {
                    LevelLogic del = logics[i];
                    logics.RemoveAt(i);
                    OnLogicEnd(del);
                }
            }
        }

        cpscript.effect_host.UpdateEffects();
    }

    public virtual void UpdateSPUI()
    {

    }

    /// <summary>
    /// Called after a finished logic has already been removed from logics.
    /// </summary>
    protected virtual void OnLogicEnd(LevelLogic logic)
    {
    }


    /// <summary>
    /// Cleanup runs first, then the final play time is captured before the result is reported and
    /// the win event is raised.
    /// </summary>
    public virtual void LevelWin(Vector3? event_pos = default(Vector3?))
    {
        CleanUpLevel();
        level_play_time = STG.self.played_time;
        SingletonCMN<TAManager>.self.LevelOp(TAManager.LEVEL_ACTION.WIN, this);
        SingletonCMN<GlobalEvent>.self.LEVEL_WIN?.Invoke(this);
    }

    public virtual void LevelLose(Vector3? event_pos = default(Vector3?))
    {
        CleanUpLevel();
        level_play_time = STG.self.played_time;
        SingletonCMN<TAManager>.self.LevelOp(TAManager.LEVEL_ACTION.LOSE, this);
        SingletonCMN<GlobalEvent>.self.LEVEL_FAIL?.Invoke(this);
    }

    // 放弃关卡
    public virtual void OnGiveUp()
    {
        LevelLose();
    }

    /// <summary>
    /// Ends the run's side effects in a fixed order: battle effects, each command, the level-end
    /// event, each node, each logic, then the effect host. logics is not emptied here.
    /// </summary>
    public virtual void CleanUpLevel()
    {
        STG.self.CleanAllEffect();
        foreach (EqCmd cmd in STG.self.all_cmds)
        {
            cmd.OnGameEnd();
        }
        SingletonCMN<GlobalEvent>.self.EVENT_LEVEL_END?.Invoke();
        foreach (MapNode node in nodes)
        {
            node.OnLevelEnd();
        }

        foreach (LevelLogic logic in logics)
        {
            logic.OnLevelEnd();
        }

        cpscript.effect_host.ClearAllEffects();
    }

    /// <summary>
    /// Cleans up before switching to the MAIN scene, whereas the continue button loads CPMENU with
    /// no cleanup of its own.
    /// </summary>
    public virtual void OnBackToMain()
    {
        CleanUpLevel();
        SceneManager.LoadScene("MAIN");
    }

    public virtual void OnLevelEndBtn_Continue()
    {
        SceneManager.LoadScene("CPMENU");
    }

    public virtual void OnLevelEndBtn_Restart()
    {
        OnLevelRestart();
    }

    /// <summary>
    /// This and the following handlers have empty bodies here and are virtual, so level types react
    /// to skills, regions, unit creation, cleared nodes and BB starts by overriding them.
    /// </summary>
    public virtual void OnSkillCallBack(string name, Vector3 wpos)
    {

    }

    public virtual void OnRegionTrigger(string name)
    {

    }

    public virtual void OnUnitCreated(STG_Unit unit)
    {

    }

    public virtual void OnNodeCleard(MapNode node)
    {

    }

    public virtual void OnBBStartWithId(string id)
    {

    }

    /// <summary>
    /// Empty or unknown action names are ignored silently. Otherwise the new logic is appended like
    /// those from StartLevel and gets its first update on the next qualifying frame.
    /// </summary>
    public void StartLevelAction(string action)
    {
        if (string.IsNullOrEmpty(action)) return;

        if (!SDBase<SD_Level_Action>.Has(action)) return;

        LevelLogic logic = new LevelLogic();
        logic.level = this;
        logic.Init(SDBase<SD_Level_Action>.dic[action]);
        logics.Add(logic);
    }

    /// <summary>
    /// The event camera is pointed at the unit and the level is lost at its position before the
    /// unit itself is killed.
    /// </summary>
    public void CoreUnitDie(STG_Unit unit)
    {
        STG.self.event_cam.Show(unit.GetBodyCenter());
        LevelLose(unit.transform.position);
        unit.Die(true);
    }



    /// <summary>
    /// Builds the node object from the type string in the node definition, which must exist in
    /// SDBase&lt;SD_Node&gt;.dic. The node is registered in nodes and, when given, in list_to_add
    /// as well, e.g. target_nodes.
    /// </summary>
    public MapNode CreateNode(string sd_node_name, Inctor2 pos, List<MapNode> list_to_add = null)
    {
        var info = SDBase<SD_Node>.dic[sd_node_name];
        MapNode node = (MapNode)ConstData.GenObjectWithType(info.type);
        if (node == null)
        {
            Debug.LogError($"Could not gen node by {info.type}");
        }
        node.sd_node = info;
        node.pos = pos;
        node.leveldata = this;
        nodes.Add(node);
        if (list_to_add != null)
        {
            list_to_add.Add(node);
        }
        return node;

    }





    /// <summary>
    /// Replaces map_design on every call. Generated levels hand this instance to MapGen. Fixed maps
    /// copy the stored design data, sizes, stage, type and empty tile name from the MapManager
    /// entry.
    /// </summary>
    protected void LoadMap(string map_name)
    {
        UnityEngine.Debug.Log("LoadMap" + map_name);
        // 如果是RD 地图则产生随机地图
        if (sd_level.map == "RD")
        {
            // 随机生成地图文件
            map_design = new MapDesign();
            MapGen map_gen = new MapGen();
            map_gen.design = map_design;
            map_gen.GenWithLevel(this);
        }
        else
        {
            MapDesignObject map_obj = SingletonCMN<MapManager>.self.GetMapByName(map_name);
            map_design = new MapDesign();
            map_design.Load(map_obj.data);
            map_design.map_size_x = map_obj.map_size_x;
            map_design.map_size_y = map_obj.map_size_y;
            map_design.cam_size_x = map_obj.cam_size_x;
            map_design.cam_size_y = map_obj.cam_size_y;
            map_design.map_stage = map_obj.stage;
            map_design.map_type = map_obj.map_type;
            map_design.empty_tile_name = map_obj.empty_tile_name;
        }
    }

    /// <summary>
    /// Resets nodes and rebuilds the target and wave subsets, ends and drops all logics, and zeroes
    /// every statistic before running CleanUpLevel and stopping coroutines. It does not call
    /// StartLevel.
    /// </summary>
    public virtual void OnLevelRestart()
    {
        state = LevelDataState.NORMAL;
        target_nodes.Clear();
        wave_nodes.Clear();

        foreach (MapNode node in nodes)
        {
            node.Reset();
            if (node.is_target_node)
            {
                target_nodes.Add(node);
            }
            if (node.is_wave_node)
            {
                wave_nodes.Add(node);
            }
        }

        // Logics are ended here and cleared before CleanUpLevel runs, so each gets OnLevelEnd once
        // and CleanUpLevel's own logic loop finds the list empty.
        foreach (LevelLogic logic in logics)
        {
            logic?.OnLevelEnd();
        }

        logics.Clear();
        final_level_rewards.Clear();
        main_mission_progress = 0;
        side_mission_progress = 0;
        side_mission_times.Clear();
        unit_created = 0;
        unit_killed = 0;
        unit_lost = 0;
        resource_point_lost = 0;
        metal_get = 0;
        metal_used = 0;
        item_get = 0;
        item_used = 0;
        level_play_time = 0;
        CleanUpLevel();
        StopAllCoroutines();
    }

    /// <summary>
    /// Returns true when the site pool has no cells left, logging an error unless log_err is false.
    /// </summary>
    protected bool IsAllPosEmpty(bool log_err = true)
    {
        if (all_pos.Count <= 0)
        {
            if (log_err)
            {
                UnityEngine.Debug.LogError($"{map_name}: GetRandomSite no pos left");
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Picks a uniformly random cell from the pool and removes it.
    /// </summary>
    protected Inctor2 GetRandomSite()
    {
        IsAllPosEmpty();

        int ind = UnityEngine.Random.Range(0, all_pos.Count);
        Inctor2 o = all_pos[ind];

        all_pos.RemoveAt(ind);
        return o;
    }

    /// <summary>
    /// Takes the head of the pool; after SortListByLenToBase that is the cell nearest start_pos.
    /// </summary>
    protected Inctor2 GetFirstSite()
    {
        IsAllPosEmpty();

        int ind = 0;
        Inctor2 o = all_pos[ind];

        all_pos.RemoveAt(ind);
        return o;
    }

    /// <summary>
    /// Sorts the pool in ascending order of the GetZLen of each cell's offset from start_pos.
    /// </summary>
    protected void SortListByLenToBase()
    {
        all_pos.Sort(delegate (Inctor2 a, Inctor2 b)
        {
            float lena = (a - start_pos).GetZLen();
            float lenb = (b - start_pos).GetZLen();
            return lena.CompareTo(lenb);
        });
    }

    /// <summary>
    /// Appends, without clearing, the flipped grid cell of every design point of type t. Points
    /// that flip into the same cell each add an entry.
    /// </summary>
    protected void AddNodeTypeToPool(MapEdPointType t)
    {
        foreach (MapDesignPos p in map_design.points)
        {
            if (p.type == t)
            {
                Inctor2 g = STG.toGrid(GetFlip(p.pos));

                all_pos.Add(g);
            }
        }
    }

    /// <summary>
    /// Returns the flipped position of the first design point with this name, or null after logging
    /// an error.
    /// </summary>
    protected Vector3? GetMapNodeByName(string name)
    {
        foreach (MapDesignPos p in map_design.points)
        {
            if (p.name == name)
            {
                return GetFlip(p.pos);
            }
        }
        UnityEngine.Debug.LogError($"{map_name}: Can not find MapNode {name}");
        return null;
    }

    /// <summary>
    /// Picks randomly among the first min(range, Count) cells of the sorted pool. Example: 5 cells
    /// and range 2 give index 0 or 1.
    /// </summary>
    protected Inctor2 GetRandomSite_ClosestToBase(int range = 2)
    {
        SortListByLenToBase();
        IsAllPosEmpty();

        int ind = UnityEngine.Random.Range(0, all_pos.Count > range ? range : all_pos.Count);
        Inctor2 o = all_pos[ind];

        all_pos.RemoveAt(ind);
        return o;
    }

    /// <summary>
    /// Mirror of the closest picker at the end of the sorted list. Example: 5 cells and range 2
    /// give 4 − {0, 1}, so index 4 or 3.
    /// </summary>
    protected Inctor2 GetRandomSite_FarToBase(int range = 2)
    {
        SortListByLenToBase();
        IsAllPosEmpty();

        int ind = all_pos.Count - 1 - UnityEngine.Random.Range(0, all_pos.Count > range ? range : all_pos.Count);
        Inctor2 o = all_pos[ind];

        all_pos.RemoveAt(ind);
        return o;
    }

    /// <summary>
    /// Quarter-turn flips swap the axes. Example: a 30 × 20 design is reported as 20 × 30 under
    /// ROT_90 or ROT_270.
    /// </summary>
    public Vector2 GetMapSize()
    {
        if (map_flip == MapFlipStrategy.ROT_90 || map_flip == MapFlipStrategy.ROT_270)
        {
            return new Vector2(map_design.map_size_y, map_design.map_size_x);
        }
        else
        {
            return new Vector2(map_design.map_size_x, map_design.map_size_y);
        }

    }

    /// <summary>
    /// Uses this level's current map_flip, so results change if map_flip is reassigned.
    /// </summary>
    public Inctor2 GetFlip(Inctor2 pos)
    {
        return GetFlipS(map_flip, pos);
    }
    public Vector3 GetFlip(Vector3 pos)
    {
        return GetFlipS(map_flip, pos);
    }

    /// <summary>
    /// The grid overload goes through world space: the cell is converted to a world position,
    /// flipped, and converted back to a grid cell.
    /// </summary>
    public static Inctor2 GetFlipS(MapFlipStrategy flip, Inctor2 pos)
    {
        return STG.toGrid(GetFlipS(flip, STG.toWP(pos)));
    }

    /// <summary>
    /// Mirrors or rotates about the origin and drops z. Example: (3, 1) becomes (−3, 1) for X_FLIP,
    /// (−1, 3) for ROT_90, (−3, −1) for ROT_180 and (1, −3) for ROT_270.
    /// </summary>
    public static Vector3 GetFlipS(MapFlipStrategy flip, Vector3 pos)
    {
        float x = pos.x;
        float y = pos.y;
        switch (flip)
        {
            case MapFlipStrategy.X_FLIP:
                x = -pos.x;
                break;
            case MapFlipStrategy.Y_FLIP:
                y = -pos.y;
                break;
            case MapFlipStrategy.ROT_90:
                x = -pos.y;
                y = pos.x;
                break;
            case MapFlipStrategy.ROT_180:
                x = -pos.x;
                y = -pos.y;
                break;
            case MapFlipStrategy.ROT_270:
                x = pos.y;
                y = -pos.x;
                break;
            case MapFlipStrategy.NONE:
            default: break;
        }
        return new Vector3(x, y);
    }

    // 创建地图节点owner对应索引
    protected void CreateNodeHelpDic()
    {
        // Rebuilds both indexes from the design points. Ids are first-come, and a point enters the
        // grid index only if its id was newly added and its flipped cell is still free. Example:
        // ids a and b in one cell both enter dic_id_node, but only a enters dic_pos_node.
        dic_pos_node.Clear();
        dic_id_node.Clear();
        foreach (MapDesignPos p in map_design.points)
        {
            if (p != null)
            {
                Inctor2 g = STG.toGrid(GetFlip(p.pos));
                MapDesignPos temp_map_node = p;

                if (!string.IsNullOrEmpty(temp_map_node.node_id) &&!dic_id_node.ContainsKey(temp_map_node.node_id))
                {
                    dic_id_node.Add(temp_map_node.node_id, temp_map_node);
                    if (!dic_pos_node.ContainsKey(g))
                    {
                        dic_pos_node.Add(g, temp_map_node);
                    }
                    else
                    {
                        Debug.LogWarning("存在过于靠近的节点，可能会产生问题"); 
                    }
                }
                else
                {
                    Debug.LogWarning("节点id重复，请查看是否为旧版地图");
                }
            }
        }
    }

    /// <summary>
    /// Returns the first node with this boss index, or null.
    /// </summary>
    public MapNode GetNodeByBossInd(int ind)
    {
        foreach (MapNode node in nodes)
        {
            if (node.boss_ind == ind)
            {
                return node;
            }
        }

        return null;
    }

    /// <summary>
    /// Maps an id to its design point, flips it to a grid cell, and returns the first live node at
    /// that cell. Two ids sharing a cell therefore resolve to the same node.
    /// </summary>
    public MapNode GetNodeById(string node_id)
    {
        MapDesignPos mpi = dic_id_node[node_id];
        Inctor2 g = STG.toGrid(GetFlip(mpi.pos));
        foreach (MapNode node in nodes)
        {
            if (node.pos == g)
            {
                return node;
            }
        }

        return null;
    }

    public Vector2? GetPosByName(string name)
    {
        foreach (MapDesignPos p in map_design.points)
        {
            if (p.name == name)
            {
                return GetFlip(p.pos);
            }
        }

        return null;
    }

    /// <summary>
    /// Randomized depth-first search over the next_pos links. tempPath is the current stack, and
    /// path collects dead-end ids that are never tried again. It returns the stack once its top is
    /// the end node. If the start is exhausted, it falls back to [start, end], which is also
    /// returned at once when any node id is empty.
    /// </summary>
    public List<string> CalRandomPath(string start_node_id, string end_node_id)
    {
        List<string> path = new List<string>();
        List<string> tempPath = new List<string>();

        if (dic_id_node.ContainsKey(""))
        {
            Debug.LogWarning("存在空id节点，请查看是否使用了旧版地图");
            tempPath.Add(start_node_id);
            tempPath.Add(end_node_id);
            return tempPath;
        }

        // Each node's successor order is shuffled once per call, so every revisit of a node tries
        // successors in the same shuffled order.
        Dictionary<string, List<string>> tempNodePath = new Dictionary<string, List<string>>();
        foreach (var pair in dic_id_node)
        {
            if (!string.IsNullOrEmpty(pair.Value.node_id))
            {
                // Every indexed node gets a successor list, including nodes that share a grid
                // cell with another node.
                tempNodePath.Add(pair.Value.node_id, GetRamdomNextNode(pair.Value));
            }
        }

        // Example: S→A, S→B, A has no exits, B→E. If A is tried first, the stack becomes [S, A], A
        // is marked dead and popped, then B and E follow, giving [S, B, E].
        tempPath.Add(start_node_id);
        while (tempPath.Count > 0 && tempPath[tempPath.Count - 1] != end_node_id)
        {
            List<string> temp_next_path = tempNodePath[tempPath[tempPath.Count - 1]];
            bool isDeadEnd = true;
            
            foreach (string next_pos in temp_next_path)
            {
                if (!path.Contains(next_pos) && !tempPath.Contains(next_pos))
                {
                    tempPath.Add(next_pos);
                    isDeadEnd = false;
                    break;
                }
            }
            
            if (isDeadEnd)
            {
                path.Add(tempPath[tempPath.Count - 1]);
                tempPath.RemoveAt(tempPath.Count - 1);
            }
        }

        // An empty stack means the end was unreachable, so the two endpoints alone are returned.
        if (tempPath.Count == 0)
        {
            Debug.LogWarning("该节点与目标节点无法生成路径，请检查节点设置");
            tempPath.Add(start_node_id);
            tempPath.Add(end_node_id);
        }
        
        return tempPath;
    }

    /// <summary>
    /// Asks CalMultiPath for two routes and returns one of them at random; the int Random.Range
    /// gives index 0 or 1.
    /// </summary>
    public List<string> CalRandomPath_New(string start_node_id, string end_node_id)
    {
        return this.CalMultiPath(start_node_id, end_node_id, 2)[UnityEngine.Random.Range(0,2)];
    }

    /// <summary>
    /// Dijkstra's algorithm with a linear minimum scan. Edge cost is the distance between the two
    /// points' unflipped design positions. The array index of each node is its position in the
    /// dic_id_node enumeration order, recorded in nodeIds.
    /// </summary>
    public List<string> CalShortPath(string start_node_id, string end_node_id)
    {
        List<string> path = new List<string>();
        List<string> nodeIds = new List<string>();
        float[] weights = new float[dic_id_node.Count];
        bool[] isChecked = new bool[dic_id_node.Count];
        int[] parents = new int[dic_id_node.Count];
        int ind = 0;
        foreach (MapDesignPos mp in dic_id_node.Values)
        {
            nodeIds.Add(mp.node_id);
            if (mp.node_id == start_node_id)
            {
                weights[ind] = 0;
            }
            else
            {
                weights[ind] = float.MaxValue;
            }
            isChecked[ind] = false;
            parents[ind] = -1;
            ind++;
        }
        int start = nodeIds.IndexOf(start_node_id);
        int end = nodeIds.IndexOf(end_node_id);
        // Example: S–A 3, A–E 4 and S–E 10. Settling S sets A = 3 and E = 10; settling A lowers E
        // to 7 with parent A; the path is S, A, E.
        for (int i = 0; i < dic_id_node.Count; i++)
        {
            int checkInd = -1;
            float minWeight = float.MaxValue;
            for (int j = 0; j < dic_id_node.Count; j++)
            {
                if (!isChecked[j] && minWeight > weights[j])
                {
                    checkInd = j;
                    minWeight = weights[j];
                }
            }
            // Unreached nodes keep float.MaxValue and are never picked, so −1 means the search is
            // finished. An unreachable end is given start as its parent, which yields [start,
            // end].
            if (checkInd == -1)
            {
                if (parents[end] == -1)
                {
                    parents[end] = start;
                }
                break;
            }
            isChecked[checkInd] = true;
            MapDesignPos mp = dic_id_node[nodeIds[checkInd]];
            foreach (MapDesignPos nextmp in mp.next_pos)
            {
                int nextInd = nodeIds.IndexOf(nextmp.node_id);
                if (!isChecked[nextInd])
                {
                    float temp = weights[checkInd] + Vector2.Distance(mp.pos, nextmp.pos);
                    if (temp < weights[nextInd])
                    {
                        weights[nextInd] = temp;
                        parents[nextInd] = checkInd;
                    }
                }
            }

        }
        
        // Walks parents back from the end and reverses, so the result runs from start to end.
        while (end != start)
        {
            path.Add(nodeIds[end]);
            end = parents[end];
            if(end == -1)
            {
                break;
            }
        }
        path.Add(nodeIds[start]);
        path.Reverse();
        return path;
    }

    /// <summary>
    /// Runs path_num rounds of the same search. Nodes used by earlier rounds are penalized, so
    /// later routes tend to differ, though a node is still reused when no cheaper detour exists.
    /// </summary>
    public List<List<string>> CalMultiPath(string start_node_id, string end_node_id, int path_num)
    {
        List<List<string>> res = new List<List<string>>();

        // 获取全部节点的序列
        var node_list = new List<string>();
        foreach (var mp in dic_id_node.Values)
        {
            node_list.Add(mp.node_id);
        }

        // Counts how many earlier routes passed through each node. Every node on a route except
        // the start is counted, including the end.
        Dictionary<string, int> used = new Dictionary<string, int>();
        for (int k = 0; k < path_num; k++)
        {
            List<string> path = new List<string>();

            float[] weights = new float[dic_id_node.Count];
            bool[] isChecked = new bool[dic_id_node.Count];
            int[] parents = new int[dic_id_node.Count];

            int ind = 0;
            // Weights are filled in the same dic_id_node enumeration order that built node_list,
            // so array indices and node_list positions agree.
            foreach (MapDesignPos mp in dic_id_node.Values)
            {
                if (mp.node_id == start_node_id)
                {
                    weights[ind] = 0;
                }
                else
                {
                    weights[ind] = float.MaxValue;
                }
                isChecked[ind] = false;
                parents[ind] = -1;
                ind++;
            }
            int start = node_list.IndexOf(start_node_id);
            int end = node_list.IndexOf(end_node_id);
            while (true)
            {
                int checkInd = -1;
                float minWeight = float.MaxValue;
                for (int j = 0; j < node_list.Count; j++)
                {
                    if (!isChecked[j] && minWeight > weights[j])
                    {
                        checkInd = j;
                        minWeight = weights[j];
                    }
                }
                if (checkInd == -1)
                {
                    if (parents[end] == -1)
                    {
                        parents[end] = start;
                    }
                    break;
                }
                isChecked[checkInd] = true;
                MapDesignPos mp = dic_id_node[node_list[checkInd]];
                foreach (MapDesignPos nextmp in mp.next_pos)
                {
                    int nextInd = node_list.IndexOf(nextmp.node_id);
                    float distance = Vector2.Distance(mp.pos, nextmp.pos);
                    //添加使用权
                    float temp = weights[checkInd] + distance;
                    // An edge from u to v costs distance × (1 + used[u] + used[v]). Example:
                    // distance 5 with both ends used once costs 15.
                    if (used.ContainsKey(node_list[checkInd]))
                    {
                        temp += used[node_list[checkInd]] * distance;
                    }
                    if (used.ContainsKey(node_list[nextInd]))
                    {
                        temp += used[node_list[nextInd]] * distance;
                    }
                    if (temp < weights[nextInd])
                    {
                        weights[nextInd] = temp;
                        parents[nextInd] = checkInd;
                        // An improved node is reopened, so it is expanded again with its lower
                        // weight; the while loop ends only when no unchecked node has a finite
                        // weight.
                        isChecked[nextInd] = false;
                    }
                }

            }

            // Same back-walk as CalShortPath, except that each node passed on the way back is
            // counted in used for later rounds.
            while (end != start)
            {
                path.Add(node_list[end]);
                if (used.ContainsKey(node_list[end]))
                {
                    used[node_list[end]] += 1;
                }
                else
                {
                    used.Add(node_list[end], 1);
                }
                end = parents[end];
                if (end == -1)
                {
                    break;
                }
            }
            path.Add(node_list[start]);
            path.Reverse();
            res.Add(path);
        }
        return res;
    }

    /// <summary>
    /// 计算地图关卡作战路线
    /// </summary>
    /// <param name="start_node_id">开始节点id</param>
    /// <param name="end_node_id">结束节点id</param>
    /// <param name="is_random">是否为随机路线</param>
    /// <returns>地图节点id列表</returns>
    public List<string> CalPath(string start_node_id, string end_node_id, bool is_random = true)
    {
        if (is_random)
        {
            return CalRandomPath_New(start_node_id, end_node_id);
        }
        else
        {
            return CalShortPath(start_node_id, end_node_id);
        }
    }

    /// <summary>
    /// Inserting each successor id at a uniformly random slot among Count + 1 positions produces a
    /// uniformly random order of next_pos.
    /// </summary>
    static protected List<string> GetRamdomNextNode(MapDesignPos node)
    {
        var mps = new List<string>();
        foreach (var item in node.next_pos)
        {
            mps.Insert(UnityEngine.Random.Range(0, mps.Count + 1), item.node_id);
        }
        return mps;
    }

    /// <summary>
    /// Scans the grid index, so only points present in dic_pos_node are candidates. Strict
    /// comparison keeps the first of equally near nodes. It returns "" when nothing lies closer
    /// than 9999.
    /// </summary>
    public string GetNearestNodeId(Vector2 wpos)
    {
        float min = 9999;
        string node_name = "";
        foreach (var pair in dic_pos_node)
        {
            float f = Vector2.Distance(wpos, STG.toWP(pair.Key));
            if (f < min)
            {
                node_name = pair.Value.node_id;
                min = f;
            }
        }

        return node_name;
    }

    /// <summary>
    /// Looks up the design point by id, which must exist in dic_id_node, and flips it through the
    /// level held in STG.level_data.
    /// </summary>
    public Vector2 GetNodePosById(string node_id)
    {
        return STG.level_data.GetFlip(dic_id_node[node_id].pos);
    }

    /// <summary>
    /// Returns the first running logic with this action name, or null; logics already removed by
    /// Update are no longer found.
    /// </summary>
    public LevelLogic GetLogic(string name)
    {
        foreach (LevelLogic logic in logics)
        {
            if (logic.sd_level_action.name == name)
            {
                return logic;
            }
        }
        return null;
    }
}
