/*
 * Holds a serializable setup for a quick test run and launches it. Init must be called first to
 * create the lists that Load_Ob clears and fills. DoTest checks the setup with IsValidate, builds
 * a campaign script and level data, applies mutations, techs and items, and then loads the STG,
 * CPMENU or MAIN scene according to mode. In LEVEL mode it subscribes OnSTGStart and OnLevelStart,
 * which unsubscribe themselves when they first fire and add test scripts and units once the level
 * is prepared and started. Save_Ob and Load_Ob move the setup to and from a DynOb by key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class QuickTestData
{
    /// <summary>
    /// Describes one unit to spawn in a test level, along with the effects to put on it.
    /// </summary>
    [Serializable]
    public class UnitData
    {
        public string name;
        public float hp;
        public Fraction fraction;
        public Vector2 pos;

        public List<EffectData> effects;

        public UnitData(SD_UNIT unit)
        {
            this.name = unit.name;
            this.hp = unit.hp;
            // Units with a positive monster_weight default to the monster side; all others default
            // to the player side.
            this.fraction = unit.monster_weight > 0 ? Fraction.MONSTER : Fraction.PLAYER;
            this.pos = Vector2.zero;
            this.effects = new List<EffectData>();
        }

        /// <summary>
        /// Name-only form used by Load_Ob; its hp of 0 and player side are defaults that the loaded
        /// keys then overwrite.
        /// </summary>
        public UnitData(string unit)
        {
            this.name = unit;
            this.hp = 0;
            this.fraction = Fraction.PLAYER;
            this.pos = Vector2.zero;
            this.effects = new List<EffectData>();
        }
    }

    /// <summary>
    /// One effect to put on a spawned unit; its layer and time are passed to AddUnitEffect_NEW.
    /// </summary>
    [Serializable]
    public class EffectData
    {
        public string name;
        public int layer;
        public float time;

        public EffectData(string eff_name)
        {
            this.name = eff_name;
            this.time = 0;
            this.layer = 0;
        }
    }

    /// <summary>
    /// An item command to give the hero; num becomes its remaining uses.
    /// </summary>
    [Serializable]
    public class ItemData
    {
        public string name;
        public int num;

        public ItemData(string name)
        {
            this.name = name;
        }
    }

    [Serializable]
    public class OtherData
    {
        public string name;
        public Vector3 pos;

        public OtherData(string name)
        {
            this.name = name;
        }
    }

    public GameTestMode mode;

    public string level_name = "EMPTY";
    public string map_name;
    public string weather;
    public string event_node;
    public MapFlipStrategy map_flip;
    public List<string> mutations;
    public List<UnitData> units;
    public List<OtherData> pickables;
    public List<OtherData> veffects;
    public List<OtherData> actors;

    //CP
    public string hero_name = "HARDCORE";
    public string chapter_name = "BARREN";
    public List<string> techs;
    public int level_completed;
    /// <summary>
    /// Passed to cpscript.Init as the difficulty. Save_Ob and Load_Ob do not touch it, so it keeps
    /// its in-memory value across a save and load.
    /// </summary>
    public int cp_diff=0;

    //MAIN
    public float ghp = 1200;
    public List<ItemData> items;

    public List<string> scripts;

    /// <summary>
    /// Creates every list. Load_Ob clears these lists and DoTest iterates them, so both rely on the
    /// lists already existing.
    /// </summary>
    public void Init()
    {
        mutations = new List<string>();
        units = new List<UnitData>();
        pickables = new List<OtherData>();
        veffects = new List<OtherData>();
        actors = new List<OtherData>();
        techs = new List<string>();
        items = new List<ItemData>();
        items = new List<ItemData>();
        scripts = new List<string>();
    }

    public void DoTest()
    {
        // Returns before touching any state when validation fails, leaving the current scene as it
        // is.
        if (!IsValidate())
            return;

        // Clears the running level, if there is one, before the global object restarts with the
        // test config.
        if (STG.self != null)
            STG.level_data.CleanUpLevel();

        SingletonCMN<GlobalObject>.self.StartWithConfig(GameStartConfig.GetTestConfig());

        CPScript cpscript = new CPScript();
        SingletonCMN<GlobalObject>.self.cur_compaign = cpscript;

        LevelData level_data;


        // Without both a hero and a chapter, the campaign script uses its test setup; otherwise
        // both names are looked up directly in their dictionaries.
        if (string.IsNullOrEmpty(hero_name) || string.IsNullOrEmpty(chapter_name))
            cpscript.InitAsTest();
        else
        {
            cpscript.Init(SDBase<SD_Hero>.dic[hero_name], SDBase<SD_Chapter>.dic[chapter_name], cp_diff);
            cpscript.cp_logic.level_completed = level_completed;

            // Marks the first level_completed levels as completed and skips indexes past the list.
            // For example, with 3 completed and 5 levels, levels 0 to 2 become COMPLETED and level
            // 3 becomes NORMAL.
            for (int i = 0; i < level_completed; i++)
            {
                if (i < cpscript.cp_logic.levels.Count)
                    cpscript.cp_logic.levels[i].state = LevelDataState.COMPLETED;
            }

            if (level_completed < cpscript.cp_logic.levels.Count)
                cpscript.cp_logic.levels[level_completed].state =
                    LevelDataState.NORMAL;
        }

        cpscript.ghp_cur = ghp;

        //CP 
        if (string.IsNullOrEmpty(level_name))
        {
            // With no level name, the campaign's next level is used, clamped to the last one:
            // level_completed 7 with 5 levels picks index 4.
            level_data = cpscript.cp_logic.levels[Math.Min(level_completed, cpscript.cp_logic.levels.Count - 1)];
        }
        else
        {
            var sd = SDBase<SD_Level>.dic[level_name];
            level_data = sd.GenLevelDataObj();

            // A level without a stage name gets a null stage.
            SD_Stage stage = string.IsNullOrEmpty(sd.stage) ? null : SDBase<SD_Stage>.dic[sd.stage];

            LevelConfigeration level_conf = new LevelConfigeration();
            level_conf.cp_diff = cpscript.diff_ind;
            level_conf.stage = stage;
            level_conf.relative_diff = 1;
            level_conf.sd_level = sd;

            if (level_conf.sd_level.map == "RD")
            {
                // The RD map type takes a random integer as its map name instead of a named map.
                level_conf.map_name = UnityEngine.Random.Range(Int32.MinValue, Int32.MaxValue).ToString();
            }
            else
            {
                if (string.IsNullOrEmpty(map_name))
                {
                    level_conf.map_name = SingletonCMN<MapManager>.self.GetRandomMap(level_conf.sd_level.map)
                        .name;
                    // A randomly picked map name is written back to map_name, so a later Save_Ob
                    // records the chosen map and the next run reuses it.
                    map_name = level_conf.map_name;
                }
                else
                {
                    level_conf.map_name = SingletonCMN<MapManager>.self.GetMapByName(map_name).name;
                }
            }

            level_conf.map_flip = map_flip;

            level_data.cpscript = cpscript;
            // A non-empty event_node overrides the level's event node; it is set before Create
            // runs.
            level_data.event_node_override = event_node; //event override
            level_data.Create(level_conf);
            level_data.level_visual = weather;
        }


        cpscript.cp_logic.cur_level = level_data;

        // Mutation names are checked with Has before lookup, so unknown names are skipped.
        foreach (var mu in mutations)
        {
            if (SDBase<SD_Mutation>.Has(mu, false))
                level_data.AddMutationTerm(SDBase<SD_Mutation>.dic[mu]);
        }

        foreach (var tech in techs)
        {
            cpscript.AddTech(SDBase<SD_Tech>.dic[tech]);
        }

        foreach (var item in items)
        {
            // Each item becomes an item command in the hero's ITEM category, with num uses left.
            EqCmd eq = EqCmd.CreateFromString(item.name, CmdPurpose.ITEM_COMMON);
            cpscript.heroData.AddCmdByCategory(eq, CMD_CATEGORY.ITEM);
            eq.use_times_manager.uses_left = item.num;
        }

        switch (mode)
        {
            case GameTestMode.LEVEL:
                // LEVEL mode stores the level statically, loads the STG scene and hooks the two
                // level events.
                STG.level_data = level_data;
                SceneManager.LoadScene("STG");
                SingletonCMN<GlobalEvent>.self.EVNET_LEVEL_PREPARED += OnSTGStart;
                SingletonCMN<GlobalEvent>.self.EVENT_LEVEL_START += OnLevelStart;
                break;


            case GameTestMode.CP:
                // CP mode opens the campaign menu with the campaign in the NORMAL state.
                cpscript.state = STG_CP_STATE.NORMAL;
                SceneManager.LoadScene("CPMENU");
                break;

            case GameTestMode.MAIN:
                SingletonCMN<GlobalObject>.self.cur_compaign = cpscript;
                SceneManager.LoadScene("MAIN");
                break;
        }
    }



    /// <summary>
    /// Runs when the level is prepared. If a stage exists, it creates a holder object with a
    /// QuickTestScriptManager and registers each script string after parsing it into a
    /// ParsableObject.
    /// </summary>
    void OnSTGStart()
    {
        SingletonCMN<GlobalEvent>.self.EVNET_LEVEL_PREPARED -= OnSTGStart;

        // Returns after unsubscribing when there is no STG instance, so no scripts load for that
        // run.
        if (STG.self == null)
            return;

        Debug.Log("TEST: 加载测试配置!");
        GameObject script = new GameObject("EXTRA_TEST_SCRIPT");
        var script_manager = script.AddComponent<QuickTestScriptManager>();

        foreach (var script_str in scripts)
        {
            ParsableObject po = new ParsableObject();
            po.Parse(script_str);
            script_manager.RegisterScript(po);
        }
    }

    /// <summary>
    /// Runs when the level starts. It spawns each configured unit at its position and side, then
    /// adds the unit's effects by name with their layer and time.
    /// </summary>
    void OnLevelStart()
    {
        SingletonCMN<GlobalEvent>.self.EVENT_LEVEL_START -= OnLevelStart;

        Debug.Log("TEST: 创建测试单位!");
        foreach (var unit in units)
        {
            SD_UNIT sd = SDBase<SD_UNIT>.dic[unit.name];
            var u = STG_Unit.CreateUnit(sd, unit.fraction, unit.pos);

            foreach (var eff in unit.effects)
            {
                u.effect_host.AddUnitEffect_NEW(SDBase<SD_Effect>.dic[eff.name], null, eff.layer, eff.time);
            }
        }
    }


    public DynOb Save_Ob()
    {
        DynOb dyn = new DynOb();
        // Returns a fresh DynOb filled by the overload below.
        Save_Ob(dyn);
        return dyn;
    }

    /// <summary>
    /// Writes the setup by key. Units, their effects and items are stored as nested DynOb lists,
    /// while the string lists are stored as they are.
    /// </summary>
    public void Save_Ob(DynOb target)
    {
        target.SetKey("mode", mode);

        target.SetKey("level_name", level_name);
        target.SetKey("map_name", map_name);
        target.SetKey("weather", weather);
        target.SetKey("event_node", event_node);
        target.SetKey("map_flip", map_flip);
        target.SetKey("mutations", mutations);

        List<object> dyn_units = new List<object>();
        foreach (var unit in units)
        {
            DynOb unit_dyn = new DynOb();
            unit_dyn.SetKey("name", unit.name);
            unit_dyn.SetKey("hp", unit.hp);
            unit_dyn.SetKey("fraction", unit.fraction);
            unit_dyn.SetKey("pos", unit.pos);
            List<object> dyn_effs = new List<object>();
            foreach (var eff in unit.effects)
            {
                DynOb effect_dyn = new DynOb();
                effect_dyn.SetKey("name", eff.name);
                effect_dyn.SetKey("time", eff.time);
                effect_dyn.SetKey("layer", eff.layer);
                dyn_effs.Add(effect_dyn);
            }

            unit_dyn.SetKey("effects", dyn_effs);

            dyn_units.Add(unit_dyn);
        }

        target.SetKey("units", dyn_units);


        target.SetKey("chapter_name", chapter_name);
        target.SetKey("level_completed", level_completed);
        target.SetKey("ghp", ghp);
        target.SetKey("hero_name", hero_name);
        target.SetKey("techs", techs);


        List<object> dyn_items = new List<object>();
        foreach (var item in items)
        {
            DynOb dynItem = new DynOb();
            dynItem.SetKey("name", item.name);
            dynItem.SetKey("num", item.num);
            dyn_items.Add(dynItem);
        }

        target.SetKey("items", dyn_items);
        target.SetKey("scripts", scripts);
    }

    /// <summary>
    /// Reads the keys written by Save_Ob, using defaults for missing scalars. List fields are
    /// cleared and refilled, so Init must have created them. Unit, effect and item entries are cast
    /// to DynOb, matching how Save_Ob writes them.
    /// </summary>
    public void Load_Ob(DynOb ob)
    {
        mode = ob.GetKey_Enum<GameTestMode>("mode", GameTestMode.LEVEL);
        // A missing level_name loads as empty. In LEVEL mode that fails IsValidate; in other modes
        // it makes DoTest fall back to the campaign's level.
        level_name = ob.GetKey_String("level_name", "");
        
        map_name = ob.GetKey_String("map_name", "");
        weather = ob.GetKey_String("weather", "");
        event_node = ob.GetKey_String("event_node", "");
        map_flip = ob.GetKey_Enum<MapFlipStrategy>("map_flip", MapFlipStrategy.NONE);
        mutations.Clear();
        foreach (var mu in ob.GetKey_List("mutations"))
        {
            mutations.Add(mu.ToString());
        }
        units.Clear();
        foreach (DynOb unit in ob.GetKey_List("units"))
        {
            UnitData udata = new UnitData(unit.GetKey_String("name", ""));
            udata.hp = unit.GetKey_Float("hp", 0);
            // Fraction falls back to the PLAYER default set by the name constructor.
            udata.fraction = unit.GetKey_Enum<Fraction>("fraction", udata.fraction);
            udata.pos = unit.GetKey_Vector("pos");
            
            List<object> effs = unit.GetKey_List("effects");
            foreach (DynOb effDyn in effs)
            {
                EffectData effData = new EffectData(effDyn.GetKey_String("name", ""));
                effData.time = effDyn.GetKey_Float("time", 0);
                effData.layer = effDyn.GetKey_Int("layer", 0);
                udata.effects.Add(effData);
            }
            units.Add(udata);
        }

        chapter_name = ob.GetKey_String("chapter_name", "");
        level_completed = ob.GetKey_Int("level_completed", 0);

        // A missing ghp loads as 0, not as the field default of 1200.
        ghp = ob.GetKey_Float("ghp", 0);
        hero_name = ob.GetKey_String("hero_name", "");
        techs.Clear();
        foreach (var tech in ob.GetKey_List("techs"))
        {
            techs.Add(tech.ToString());
        }
        items.Clear();
        foreach (DynOb item in ob.GetKey_List("items"))
        {
            ItemData itemData = new ItemData(item.GetKey_String("name", ""));
            itemData.num = item.GetKey_Int("num", 0);
            items.Add(itemData);
        }
        scripts.Clear();
        foreach (var scr in ob.GetKey_List("scripts"))
        {
            scripts.Add(scr.ToString());
        }
    }


    /// <summary>
    /// Checks that every name the chosen mode needs exists in its data table and returns false if
    /// any check fails. All checks run rather than stopping at the first failure.
    /// </summary>
    public bool IsValidate()
    {
        bool result = true;
        // LEVEL mode needs a known level, known unit and effect names, known item commands with a
        // positive count, and known mutations.
        if (mode == GameTestMode.LEVEL)
        {
            if (string.IsNullOrEmpty(this.level_name))
            {
                Debug.LogError("关卡不能为空");
                result = false;
            }
            else if (!SDBase<SD_Level>.Has(this.level_name, true))
                result = false;

            foreach (UnitData udata in this.units)
            {
                if (!(SDBase<SD_UNIT>.Has(udata.name, true)))
                    result = false;
                foreach (var eff in udata.effects)
                {
                    if (!SDBase<SD_Effect>.Has(eff.name, true))
                        result = false;
                }
            }

            foreach (var item in this.items)
            {
                if (!(SDBase<SD_Cmd>.Has(item.name, true)))
                    result = false;
                // An item count of 0 or below fails validation, since DoTest would give that item
                // no uses.
                if (item.num <= 0)
                {
                    Debug.LogError(item.name + "数量不为0");
                    result = false;
                }
            }

            foreach (var tec in this.mutations)
            {
                if (!(SDBase<SD_Mutation>.Has(tec, true)))
                    result = false;
            }
        }

        //hero check

        if (mode == GameTestMode.CP || mode == GameTestMode.MAIN)
        {
            // CP and MAIN modes both need a known hero and chapter. LEVEL mode skips this check,
            // so DoTest may fall back to InitAsTest there.
            if (string.IsNullOrEmpty(this.hero_name))
            {
                Debug.LogError("英雄不能为空");
                result = false;
            }
            else if (!SDBase<SD_Hero>.Has(this.hero_name, true))
                result = false;
            
            if (string.IsNullOrEmpty(this.chapter_name))
            {
                Debug.LogError("章节不能为空");
                result = false;
            }
            else if (!SDBase<SD_Chapter>.Has(this.chapter_name, true))
                result = false;
        }

        return result;
    }
}
