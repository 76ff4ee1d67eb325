/*
 * Runs one battle scene as a single MonoBehaviour that other code reaches through the static self.
 * Awake wires sibling components, builds a test level when no LevelData was supplied, and starts a
 * coroutine that prepares and then starts the level; StartGame later unpauses play. Each frame,
 * Update derives game_delta_time from the pause state and game_time_scale, advances the level,
 * weapon actions and building bandwidth, runs the once-per-second resource ticks, then updates
 * every command list, unit group and effect. Metal and energy changes raise GlobalEvent
 * notifications, which this class also counts into level statistics through handlers bound in
 * Awake and removed in OnDestroy. Taps become move or focus-fire orders, targeting runs between
 * EnterSelecting and ExitSelecting, and damage, building, revival and grid or resource helpers are
 * exposed for other systems.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using System;
using System.Linq;
using DG.Tweening;
using static STG;

/// <summary>
/// Scene-wide battle controller; only the last instance to run Awake is reachable through self, so
/// one per scene is expected.
/// </summary>
public class STG : MonoBehaviour
{

    /// <summary>
    /// Assigned at the start of Awake, before any other setup, so code called from Awake onward can
    /// already use STG.self.
    /// </summary>
    public static STG self;
    /// <summary>
    /// Static, so it outlives the scene object; when it is still null at Awake, a hard-coded test
    /// level is generated and stored here instead.
    /// </summary>
    public static LevelData level_data;

    public List<ENV_Manager_Base> env = new List<ENV_Manager_Base>();
    [HideInInspector]
    public STG_CreepManager creep_manager = new STG_CreepManager();
    [HideInInspector]
    public EffectHost effect_host = new EffectHost();

    public GameState game_state;

    [HideInInspector]
    public STG_Debug debug;
    [HideInInspector]
    public STG_Command command;
    [HideInInspector]
    public STG_Pool pool;
    [HideInInspector]
    public STG_UnitManager unit_manager;
    [HideInInspector]
    public STG_MapManager map_manager;
    [HideInInspector]
    public STG_Input input;
    [HideInInspector]
    public STG_BossManager bosses;
    [HideInInspector]
    public STG_HeroLevel hero_level_manager;

    [HideInInspector]
    public Dictionary<string,EqCmd> dic_cmd = new Dictionary<string, EqCmd>();
    [HideInInspector]
    public List<EqCmd> eq_hero = new List<EqCmd>();
    [HideInInspector]
    public List<EqCmd> eq_troop = new List<EqCmd>();
    [HideInInspector]
    public List<EqCmd> eq_skill = new List<EqCmd>();
    [HideInInspector]
    public List<EqCmd> eq_bd = new List<EqCmd>();
    [HideInInspector]
    public List<EqCmd> eq_item = new List<EqCmd>();
    [HideInInspector]
    public List<EqCmd> eq_hide = new List<EqCmd>();
    /// <summary>
    /// Builds a new list on every read, in the order hero, troop, skill, building, item, hidden;
    /// changing the returned list does not change the underlying fields.
    /// </summary>
    public List<EqCmd> all_cmds
    {
        get
        {
            List<EqCmd> _all_cmds = new List<EqCmd>();

            _all_cmds.AddRange(eq_hero);
            _all_cmds.AddRange(eq_troop);
            _all_cmds.AddRange(eq_skill);
            _all_cmds.AddRange(eq_bd);
            _all_cmds.AddRange(eq_item);
            _all_cmds.AddRange(eq_hide);

            return _all_cmds;
        }
    }

    /// <summary>
    /// Scanned each unpaused frame by UpdateBuildingUnit, which drops entries that compare equal to
    /// null and sums the rest.
    /// </summary>
    public List<IBuildingDelegate> building_units = new List<IBuildingDelegate>();
    [HideInInspector]
    public List<UnitGroup> unit_groups = new List<UnitGroup>();
    /// <summary>
    /// Ticked by UpdateActions; an action leaves the list once its to_be_del flag is set.
    /// </summary>
    public List<WeaponAction> actions = new List<WeaponAction>();
    /// <summary>
    /// Named pause reasons; paused stays true while any name remains, so independent systems can
    /// pause without undoing each other.
    /// </summary>
    public List<string> pause_elements = new List<string>();
    /// <summary>
    /// Hint effects created by EnterSelecting; they are ended and removed only in ExitSelecting.
    /// </summary>
    protected List<VEffect> skill_area_hints = new List<VEffect>();

    public STGUI ui;
    public LUT_MANAGER lut;
    public ShadowSystem shadow_system;
    public NavMeshTool navmesh;

    public TerrainRenderBase map_render_spm;
    public TerrainRenderBase map_render_simple;
    public EngZoneRender map_render_eng;
    public MapDeco map_deco;

    public MiniBattleAlert mini_alert;
    public CMDSpot cmd_spot;
    public GameObject mini_cmd;
    public HyperFOG fow;
    public GameObject building_lines;
    public GameObject skill_cover;
    public CameraControl cam;
    public STG_EventCamera event_cam;
    public AmplifyColorEffect amplify;
    public Camera minimap_cam;

    public Material world_edge;

    /// <summary>
    /// Accumulates game_delta_time only while not paused, so it measures scaled, unpaused play.
    /// </summary>
    [HideInInspector]
    public float played_time = 0f;

    //metal
    private float _metal = 0;
    /// <summary>
    /// The setter works by delta, so every assignment raises the change event. Example: metal is
    /// 10, assigning 25 calls ChangeMetal(15), and listeners receive 15, not 25.
    /// </summary>
    public float metal
    {
        get { return _metal; }
        set { ChangeMetal(value-_metal); }
    }

    /// <summary>
    /// Adds a signed amount with no floor or cap. Passing trigger_event false skips the event, so
    /// the metal statistics handler bound in Awake does not count that change.
    /// </summary>
    public void ChangeMetal(float value, bool trigger_event = true)
    {
        _metal += value;

        if (trigger_event)
        {
            SingletonCMN<GlobalEvent>.self.EVENT_METAL_CHANGE?.Invoke(value);
        }
    }

    [HideInInspector]
    public float metal_income = 0f;
    [HideInInspector]
    public SuperValue<float> max_pop;

    //eng
    private float _eng = 0;
    /// <summary>
    /// Same delta scheme as metal: assigning 40 when eng is 30 raises EVENT_ENG_CHANGE with 10.
    /// </summary>
    public float eng
    {
        get { return _eng; }
        set {ChangeEng(value - _eng); }
    }

    /// <summary>
    /// No bounds here; the per-second tick in Update clamps eng to max_eng.
    /// </summary>
    public void ChangeEng(float value, bool trigger_event = true)
    {
        _eng += value;

        if (trigger_event)
        {
            SingletonCMN<GlobalEvent>.self.EVENT_ENG_CHANGE?.Invoke(value);
        }
    }
    [HideInInspector]
    public SuperValue<float> max_eng;

    //builders
    [HideInInspector]
    public SuperValue<float> builders;
    /// <summary>
    /// Recomputed from scratch by UpdateBuildingUnit, so it holds the bandwidth of the building
    /// units alive at the last unpaused frame.
    /// </summary>
    public float total_bd_bw_in_use;

    /// <summary>
    /// Stepping i back after RemoveAt keeps the next entry, which shifts into the removed slot,
    /// from being skipped.
    /// </summary>
    public void UpdateBuildingUnit()
    {
        total_bd_bw_in_use = 0;
        for(int i = 0; i < building_units.Count; i++)
        {
            if(building_units[i] == null)
            {
                building_units.RemoveAt(i); i--;
            }
            else
            {
                total_bd_bw_in_use += building_units[i].GetBD_BW();
            }
        }
    }
    
    //factories
    [HideInInspector]
    public SuperValue<float> factories;

    //ammo
    [HideInInspector]
    public SuperValue<float> ammo_max;
    [HideInInspector]
    public SuperValue<float> ammo_produce;
    [HideInInspector]
    public float ammo;

    //charge
    [HideInInspector]
    public SuperValue<float> build_charge_max;
    [HideInInspector]
    public SuperValue<float> build_charge_rate;
    [HideInInspector]
    public float build_charge;

    //eleball
    [HideInInspector]
    public SuperValue<float> eleball_max;
    [HideInInspector]
    public SuperValue<float> eleball_produce;
    [HideInInspector]
    public SuperValue<float> eleball_produce_mul;
    [HideInInspector]
    public float eleball;

    /// <summary>
    /// Used as the starting point when looking for the nearest spawner in BuildBDWithArchitect and
    /// as a hint position for tower-targeted skills.
    /// </summary>
    [HideInInspector]
    public Vector2 player_base_pos;//存储初始时主基地，目前主基地单位挂了，薅玩家矿就丢了

    /// <summary>
    /// Set by EnterSelecting and cleared by ExitSelecting.
    /// </summary>
    public Action<Vector3> callback_selector = null;

    [HideInInspector]
    public bool selecting = false;

    /// <summary>
    /// Cleared only in ExitSelecting; nothing in this class assigns it.
    /// </summary>
    public Callback_CanBuild callback_canbuild;

    /// <summary>
    /// Reset to null by Update once the unit reports dead, so later checks only need a null test.
    /// </summary>
    [HideInInspector]
    public STG_Unit hero_unit;
    /// <summary>
    /// Created on first use by SetDragAreaRing and reused after that; ExistDragging only hides it.
    /// </summary>
    private VEffect drag_area_ring;

    public GameObject tap_ring;
    /// <summary>
    /// World radius for attack-move hints; the tap ring is scaled to half of it.
    /// </summary>
    public const float TAP_SP_RANGE = 3f;
    public GameObject cast_range;

    /// <summary>
    /// Cleared whenever a command button is selected.
    /// </summary>
    public System.Nullable<Inctor2> temp_bd_sel_pos = null;
    public int temp_bd_sel_size = 1;

    public CMN_BTN selected_button;

    /// <summary>
    /// Radius of the random position jitter applied to monster buildings smaller than three cells.
    /// </summary>
    private const float MONSTER_BD_RD_OFFSET = 0.3f;

    [HideInInspector]
    public int playdata_create = 0;
    [HideInInspector]
    public int playdata_kill = 0;
    [HideInInspector]
    public int playdata_killed = 0;

    /// <summary>
    /// Shared health pool seeded from cpscript.ghp_cur in Awake; OnCoreUnitDam and SubGHP lower it,
    /// AddGHP raises it up to ghp_max.
    /// </summary>
    [HideInInspector]
    public float ghp = 0;

    #region state

    /// <summary>
    /// Recomputed from pause_elements by Pause and UnPause, but Awake and StartGame assign it
    /// directly.
    /// </summary>
    public bool paused = false;

    public static float game_time_scale = 1f;// 游戏变慢只缩放Unity时间和特效
    // 游戏暂停是用 game_delta_time

    public static float game_delta_time = 0;

    #endregion

	/// <summary>
	/// Order matters: self is set first, the test level is built before anything reads level_data,
	/// statistics handlers are bound, sibling components are fetched, and play stays paused in
	/// PREPARE until StartGame runs.
	/// </summary>
	private void Awake()
	{
        Debug.Log("STG Awake");

        GlobalTerrain.InitTextList();

        self = this;
        SingletonCMN<GlobalObject>.self.Touch();
        SingletonCMN<UnitResManager>.self.Clear();

        // No level was handed in by the loading flow, so a fixed test campaign, level, stage and
        // map are assembled here with difficulty 1 and no map flip.
        if (level_data == null)
        {
            //进入测试关卡
            SingletonCMN<GlobalObject>.self.StartWithConfig(GameStartConfig.GetTestConfig());

            CPScript cps = new CPScript();
            cps.InitAsTest();

            SD_Level sdl = SDBase<SD_Level>.dic["BUG_ASSAULT"];

            LevelData ld = sdl.GenLevelDataObj();

            LevelConfigeration cfg = new LevelConfigeration();
            cfg.cp_diff = 1;
            cfg.stage = SDBase<SD_Stage>.dic["BARREN"];
            cfg.relative_diff = 1;
            cfg.sd_level = sdl;
            cfg.map_name = "CP1_1_ASSAULT1";
            cfg.map_flip = MapFlipStrategy.NONE;

            ld.Create(cfg);

            ld.cpscript = cps;

            level_data = ld;
        }

        // Paired with UnBindStatisticsEvent in OnDestroy so the global events do not keep pointing
        // at a destroyed scene.
        BindStatisticsEvnet();

        SingletonCMN<SFX>.self.PlayBGM(SFX.lib.GetRandomBattle());
        SingletonCMN<SFX>.self.PlayAMB(SFX.lib.GetStageAmb(level_data.stage));
        // The scene works on its own copy of the campaign's current pool health.
        ghp = level_data.cpscript.ghp_cur;

        debug = GetComponent<STG_Debug>();
        command = GetComponent<STG_Command>();
        pool = GetComponent<STG_Pool>();
        unit_manager = GetComponent<STG_UnitManager>();
        bosses = GetComponent<STG_BossManager>();
        map_manager = GetComponent<STG_MapManager>();
        input = GetComponent<STG_Input>();
        hero_level_manager = GetComponent<STG_HeroLevel>();
        ui.Init();
        input.Init();

        // Update still runs while paused, but with game_delta_time at zero and an early return
        // after level_data.Update.
        paused = true;
        STG.self.game_state = GameState.PREPARE;

        //攻击发动法
        cast_range.SetActive(false);

        //do event flow
        StartCoroutine(proc_Start());
    }

    

    /// <summary>
    /// Sequence: hide loading, cover the screen, wait 0.2 s, prepare the level, refresh
    /// reachability, wait 1 s, uncover and start the level. WaitForSeconds uses scaled time, so the
    /// waits stretch if Time.timeScale is lowered.
    /// </summary>
    private IEnumerator proc_Start()
    {
        game_time_scale = 1f;

        if (SCENE_Loading.self != null)
            SCENE_Loading.self.Hide();

        ui.black.Show(true);
        ui.SetCommonElements(false);
        yield return new WaitForSeconds(0.2f);
        level_data.PrepareLevel();

        map_manager.RefreashReachable();
        yield return new WaitForSeconds(1f);

        ui.black.Hide(0);
        
        level_data.StartLevel();
    }

    /// <summary>
    /// Resets per-battle counters, calls OnGameStart on every command present at this moment,
    /// refreshes the UI, unpauses and switches to START before raising EVENT_LEVEL_START.
    /// </summary>
    public void StartGame()
    {
        game_time_scale = 1f;

        SingletonCMN<SFX>.self.Touch();
        playdata_create = 0;
        playdata_kill = 0;
        playdata_killed = 0;

        // Commands added later get OnGameStart from AddCmdByCategory or AddCmdHeroUnit, which
        // check for START.
        foreach (EqCmd eq in all_cmds)
        {
            eq.OnGameStart();
        }

        ui.Refreash();

        paused = false;
        STG.self.game_state = GameState.START;

        SingletonCMN<GlobalEvent>.self.EVENT_LEVEL_START?.Invoke();
    }

    /// <summary>
    /// Clears scene-level effects and hides common UI first; with an event position, the end panel
    /// appears only in the camera callback, after the pan toward that point.
    /// </summary>
    public void ShowEndGameUI(bool win = true, bool allow_restart = false,Vector3? event_pos = null)
    {
        effect_host.ClearAllEffects();

        ui.SetCommonElements(false);

        if (event_pos == null)
        {
            ui.game_end.ShowAsGameEnd(win, allow_restart);
        }
        else
        {
            cam.LookAt(event_pos.Value, 4f, () => {
                ui.game_end.ShowAsGameEnd(win, allow_restart);
            });
        }
    }

    /// <summary>
    /// Reverse iteration lets RemoveAt run without skipping the next action; an action flagged for
    /// deletion is dropped without a final Update.
    /// </summary>
    public void UpdateActions()
    {
        for (int i = actions.Count - 1; i >= 0; i--)
        {
            WeaponAction action = actions[i];

            if (action.to_be_del)
                actions.RemoveAt(i);
            else
            {
                action.Update();
            }
        }
    }

    //移除命令按钮，不代表销毁对应命令，还可以被别的方式使用
    public void RemoveCmdBtn(EqCmd eq_data)
    {
        // Marks the UI for refresh on the next unpaused frame and flags the command, then moves it
        // from the visible skill, building and item lists to eq_hide, where Update keeps ticking
        // it. Troop and hero lists and dic_cmd are left unchanged.
        this.ui.dirty = true;
        eq_data.to_be_del = true;

        eq_skill.Remove(eq_data);
        eq_bd.Remove(eq_data);
        eq_item.Remove(eq_data);

        eq_hide.Add(eq_data);
    }

    //立刻释放某个法术，可以同时需要面板上有这个命令卡
    public void InstantUseCmd(EqCmd cmd, Vector3 wpos)
    {
        // The command casts before it joins eq_hide, so it is ticked from the next unpaused frame;
        // it is not registered in dic_cmd.
        cmd.DoCastCMD(wpos);
        eq_hide.Add(cmd);
    }

    //使用倒数机制的，每隔几秒就可以使用额，不是简单加到离谱数字就行
    /// <returns>false 为放不下了</returns>
    public bool AddCmdByCategory(EqCmd eq, CMD_CATEGORY cate = CMD_CATEGORY.SKILL, bool use_start = true)
    {
        switch (cate)
        {
            case CMD_CATEGORY.SKILL:
                {
                    eq_skill.Add(eq);
                    dic_cmd.Add(eq.sd.name, eq);
                }
                break;
            case CMD_CATEGORY.TROOP:
                {
                    eq_troop.Add(eq);
                    dic_cmd.Add(eq.sd.name, eq);
                }
                break;
            case CMD_CATEGORY.BD:
                {
                    eq_bd.Add(eq);
                    dic_cmd.Add(eq.sd.name, eq);
                }
                break;
            case CMD_CATEGORY.ITEM:
                {
                    // Scans for an item with the same sd; only the first match receives the merge.
                    bool has_atked = false;
                    for(int i = 0; i < eq_item.Count; i++)
                    {
                        if(eq_item[i].sd == eq.sd)
                        {
                            has_atked = true;
                            EqCmd item = eq_item[i];
                            SingletonCMN<GlobalEvent>.self.EVENT_GET_ITEM?.Invoke(item);
                            // An item with uses left to gain receives the new command's remaining
                            // uses; otherwise, if it has a charger, cur_cd is set to 100. Capacity
                            // is added in either case when sd.use_capacity is set.
                            if (item.use_use_times && !item.use_times_manager.IsMax())
                            {
                                item.use_times_manager.AddUses(eq.use_times_manager.uses_left);
                            }
                            else if (item.charger != null)
                            {
                                item.charger.cur_cd = 100f;
                            }
                            if (item.sd.use_capacity)
                            {
                                item.capacity.AddCapacity(eq.capacity.value_max.value);
                            }
                            break;
                        }
                    }
                    // EVENT_GET_ITEM fires before the capacity check, so a rejected tenth item is
                    // still counted by OnGetItem.
                    if (!has_atked)
                    {
                        SingletonCMN<GlobalEvent>.self.EVENT_GET_ITEM?.Invoke(eq);
                        if (eq_item.Count >= 9)
                            return false;//容量已满
                        eq_item.Add(eq);
                        this.ui.dirty = true;
                    }

                }
                break;
            default:
                {
                    eq_hide.Add(eq);
                    dic_cmd.Add(eq.sd.name, eq);
                }
                break;

        }

        // Commands added after StartGame missed its OnGameStart loop, so they are started here; a
        // merged item's argument command is started too, even though it was not stored.
        if (use_start && game_state == GameState.START)
        {
            eq.OnGameStart();
        }

        return true;//添加成功
    }

    /// <summary>
    /// A null entry is allowed into eq_hero; Update ticks the list with a null-conditional call.
    /// </summary>
    public void AddCmdHeroUnit(EqCmd eq_data)
    {
        eq_hero.Add(eq_data);

        if (game_state == GameState.START && eq_data != null)
        {
            eq_data.OnGameStart();
        }
    }

    /// <summary>
    /// Resets the global _RainValue shader float, applies an optional LUT loaded from Resources
    /// with blend 1 minus color_strength, then spawns each named weather prefab as a child of the
    /// camera. Example: color_strength 0.8 gives BlendAmount 0.2.
    /// </summary>
    internal void DoLevelVisual(SD_Level_Visual sdlv)
    {
        Shader.SetGlobalFloat("_RainValue",0);

        if (!string.IsNullOrEmpty(sdlv.color))
        {
            var texture = Resources.Load<Texture2D>(sdlv.color);

            if (texture != null)
            {
                amplify.LutTexture = texture;
                amplify.BlendAmount = 1f - sdlv.color_strength;
            }
        }

        foreach(string weather in sdlv.weather)
        {
            if (!string.IsNullOrEmpty(weather))
            {
                var wfx = Resources.Load<GameObject>(weather);

                if (wfx)
                {
                    var go = Instantiate(wfx, cam.gameObject.transform);
                    // Sets the world position, not the local offset, of the new weather object.
                    go.transform.position = new Vector3(0,0, 0.2f);
                }
            }
        }
    }

    /// <summary>
    /// Time is derived first, then the level always updates, and only when unpaused do actions,
    /// buildings, resources, commands, groups and effects advance. Escape and debug keys are read
    /// only while unpaused.
    /// </summary>
    void Update()
    {
        //计算时间
        if (paused)
        {
            game_delta_time = 0;
        }
        else
        {
            if (Time.timeScale > 0)
            {
                // Dividing by Time.timeScale removes Unity's scaling, and multiplying by
                // game_time_scale applies the game's own. Example: during selection both are 0.1;
                // a real 1/60 s frame gives deltaTime about 0.00167, divided by 0.1 is 0.0167,
                // times 0.1 gives game_delta_time about 0.00167.
                game_delta_time = (Time.deltaTime / Time.timeScale) * game_time_scale;
            }
            else
            {
                // A zero timeScale would divide by zero, so game time simply stops.
                game_delta_time = 0;
            }
        }

        if (hero_unit && hero_unit.dead)
        {
            hero_unit = null;
        }

        // Runs even while paused, receiving a zero delta then.
        level_data.Update(game_delta_time);
        fow.gameObject.SetActive(STG_Debug.use_fow);    // FoG大概率的性能问题

        //是否暂停要在Manager更新之前设置位置
        //否则还会更新一帧
        if (paused) return;

        //-------------------------更新动作----------
        UpdateActions();//武器动作的更新

        UpdateBuildingUnit();//建筑单位的更新

        //--------------------更新资源---------

        played_time += game_delta_time;

        // Fires once per accumulated second of game time and keeps the remainder. Example: 0.98
        // plus 0.05 is 1.03, the tick runs and 0.03 carries over. At most one tick happens per
        // frame, whatever the delta.
        timer_second += game_delta_time;
        if (timer_second > 1f)
        {
            timer_second -= 1f;
            ui.UpdateSecond();

            //eng和ammo资源的产出
            float max_eng = this.max_eng.value;
            // Energy grows by 2% of its maximum per tick, scaled by the campaign income
            // multiplier. Example: max_eng 100 and multiplier 1 give +2 per second. Both this and
            // the clamp go through the property, so each raises EVENT_ENG_CHANGE.
            eng += max_eng * 0.02f* level_data.cpscript.cp_data.mul_eng_income.value;

            if(eng > max_eng)
            {
                eng = max_eng;
            }

            // Ammo, build charge and eleball are plain fields, so their ticks and clamps raise no
            // events.
            ammo += this.ammo_produce.value;

            if(ammo > ammo_max.value)
            {
                ammo = ammo_max.value;
            }


            //build charge 每秒充能
            build_charge += build_charge_rate.value;

            if (build_charge > build_charge_max.value) 
                build_charge = build_charge_max.value;

            eleball += eleball_produce.value * eleball_produce_mul.value;

            if(eleball > eleball_max.value)
                eleball = eleball_max.value;
        }

        //---------------------更新UI-------------------

        if (ui.dirty)
        {
            ui.Refreash();
        }

        // Reverse loops with null-conditional calls skip null entries and tolerate a command
        // removing itself during its own Update.
        for(int i = eq_skill.Count - 1; i >= 0; i--)
        {
            eq_skill[i]?.Update();
        }

        for (int i = eq_troop.Count - 1; i >= 0; i--)
        {
            eq_troop[i]?.Update();
        }

        for (int i = eq_bd.Count - 1; i >= 0; i--)
        {
            eq_bd[i]?.Update();
        }

        for ( int i = eq_item.Count - 1; i >=0 ; i--)
        {
            eq_item[i]?.Update();
        }

        for (int i = eq_hero.Count - 1; i >= 0; i--)
        {
            eq_hero[i]?.Update();
        }

        for (int i = eq_hide.Count - 1; i >= 0; i--)
        {
            eq_hide[i]?.Update();
        }

        for (int i = unit_groups.Count - 1; i >= 0; i--)
        {
            unit_groups[i].OnUpdate();
        }

        effect_host.UpdateEffects();

        // Opens the pause window only when it is not already showing, so repeated presses do not
        // stack windows.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if(!SingletonCMN<UI_Manager>.self.IsOpening("pop_pause_cp"))
                SingletonCMN<UI_Manager>.self.StackWindow<UI_CP_POP_PAUSE>("pop_pause_cp").Show();
        }

        if(SingletonCMN<GlobalObject>.self.allow_debug && Input.GetKeyDown(KeyCode.Backspace))
        {
            SingletonCMN<UI_Manager>.self.GetWindow<UIPOPUP_Debug>("pop_debug").Show();
        }
    }

    /// <summary>
    /// Handlers of EVENT_TOUCH_MOVE_BEFORE may rewrite the position through ref or cancel the order
    /// by setting the flag false. A tap reports the point to the fog system, then issues a normal
    /// move, or a forced move when the reverse-interaction setting is on.
    /// </summary>
    public void OnTap(Vector2 mp)
    {
        bool b = true;
        SingletonCMN<GlobalEvent>.self.EVENT_TOUCH_MOVE_BEFORE?.Invoke(ref mp, ref b);

        if (!b) return;

        fow.fow_system.ReportVisibleSp(mp);
        fow.QuerryPosVisible(mp);

        if (SingletonCMN<GlobalObject>.self.settings.stg_cmd_interaction_reverse)
        {
            MoveTo(mp, true);
        }
        else
            MoveTo(mp);
    }

    /// <summary>
    /// The mirror of OnTap: forced move normally, normal move with the reverse setting.
    /// </summary>
    public void OnDoubleTap(Vector2 mp)
    {
        bool b = true;
        SingletonCMN<GlobalEvent>.self.EVENT_TOUCH_MOVE_BEFORE?.Invoke(ref mp, ref b);

        if (!b) return;

        if (SingletonCMN<GlobalObject>.self.settings.stg_cmd_interaction_reverse)
        {
            MoveTo(mp);
        }
        else
            MoveTo(mp, true);
    }

    /// <summary>
    /// With the reverse setting a long tap becomes an attack move; otherwise it behaves like a
    /// normal tap.
    /// </summary>
    public void OnLongTap(Vector2 mp)
    {
        bool b = true;
        SingletonCMN<GlobalEvent>.self.EVENT_TOUCH_MOVE_BEFORE?.Invoke(ref mp, ref b);

        if (!b) return;

        if (SingletonCMN<GlobalObject>.self.settings.stg_cmd_interaction_reverse)
        {
            AttakMoveTo(mp);
        }
        else
            MoveTo(mp, false);
    }

    //力移动，force_move
    //不受停留影响，纯粹的
    //没有选中目标就会在地面移动
    private void MoveTo(Vector2 mp, bool force_move = false)
    {
        // Picks the living, targetable monster nearest to the point within 0.5 units, comparing
        // squared distances. The search is skipped only for a forced move without the reverse
        // setting. A target becomes the focus of every commanded unit with AI; otherwise the
        // formation moves to the point.
        Debug.Log("CMDALT MoveTo f:" + force_move);
        //--------------------尝试锁定怪物--------_ 
        STG_Unit target = null;

        if (!force_move || SingletonCMN<GlobalObject>.self.settings.stg_cmd_interaction_reverse)
        {
            Collider2D[] nears = Physics2D.OverlapCircleAll(mp, 0.5f);

            // The starting length never matters, because the first accepted unit always replaces
            // it.
            float length = 1000;
            foreach (Collider2D c in nears)
            {
                STG_Unit _u = c.GetComponent<STG_Unit>();

                if (_u == null || _u.dead || _u.targetable == false || _u.fraction != Fraction.MONSTER)
                {
                    continue;
                }

                float _len = ((Vector2)_u.transform.position - mp).sqrMagnitude;
                if (target == null)
                {
                    target = _u;
                    length = _len;
                }
                else if (_len < length)
                {
                    target = _u;
                    length = _len;
                }
            }
        }

        //清除旧的专注
        if (focus_fire_target != null)
            focus_fire_target.SetTargetInd(false);

        //没有选中目标就执行攻击移动命令
        if (target != null)
        {
            focus_fire_target = target;
            focus_fire_target.SetTargetInd(true);

            foreach (STG_Unit u in command.units)
            {
                if (u.unit_ai != null)
                {
                    u.unit_ai.SetFocusTarget(focus_fire_target);
                }
            }

            this.cmd_spot.gameObject.SetActive(false);
            mini_cmd.transform.position = mp;
        }
        else
        {
            // Only a non-forced move shows the attack radius ring and flashes hints on nearby
            // monsters.
            if (!force_move)
            {
                ShowTapRing(mp);
                HintComplexAttackMove(mp);
            }

            command.FormationToNewFaceDir(mp,force_move);
            this.cmd_spot.gameObject.SetActive(true);
            this.cmd_spot.Mark(mp, !force_move);
            mini_cmd.transform.position = mp;
        }
    }

    /// <summary>
    /// Same as MoveTo's no-target branch with the forced flag passed to the formation and marker,
    /// but it still shows the ring and hints and leaves the current focus target and its indicator
    /// as they are.
    /// </summary>
    void AttakMoveTo(Vector2 mp)
    {
        Debug.Log("CMDALT AttakMoveTo");

        ShowTapRing(mp);
        HintComplexAttackMove(mp);

        command.FormationToNewFaceDir(mp, true);
        this.cmd_spot.gameObject.SetActive(true);
        this.cmd_spot.Mark(mp, true);
        mini_cmd.transform.position = mp;
    }

    /// <summary>
    /// 攻击移动的范围提示
    /// </summary>
    /// <param name="mp"></param>
    private void ShowTapRing(Vector2 mp)
    {
        // The ring is scaled to half the hint radius, 1.5, turned 30 degrees relative to its
        // current angle and faded from full to zero over 1.5 s; it stays active after fading until
        // the setting is turned off.
        if (SingletonCMN<GlobalObject>.self.settings.stg_show_atk_move_radius)
        {
            tap_ring.gameObject.SetActive(true);
            tap_ring.transform.position = mp;

            tap_ring.transform.localScale = Vector3.one * TAP_SP_RANGE / 2;

            tap_ring.transform.DOLocalRotate(new Vector3(0, 0, 30f), 1.5f, RotateMode.FastBeyond360).SetRelative(true);
            tap_ring.GetComponent<SpriteRenderer>().DOFade(1, 0);
            tap_ring.GetComponent<SpriteRenderer>().DOFade(0f, 1.5f);
        }
        else
        {
            tap_ring.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Unlike the focus search in MoveTo, neutral monsters are excluded here, and the radius is
    /// TAP_SP_RANGE rather than 0.5.
    /// </summary>
    private void HintComplexAttackMove(Vector2 mp)
    {
        Collider2D[] casts = Physics2D.OverlapCircleAll(mp, TAP_SP_RANGE);
        foreach (Collider2D c in casts)
        {
            STG_Unit u = c.GetComponent<STG_Unit>();
            if (u == null || u.dead || u.targetable == false || u.neutral || u.fraction != Fraction.MONSTER)
            {
                continue;
            }

            u.HintTargetIndOnce();
        }
    }

    /// <summary>
    /// Rebuilds the tile dictionary from the design; keys are flipped positions from
    /// level_data.GetFlip, and Dictionary.Add throws if two tiles land on the same key. SP_PASSABLE
    /// tiles become ground, and every tile starts unlocked.
    /// </summary>
    public void SetupTerrain(MapDesign map)
    {
        this.map_manager.dic_tiles = new Dictionary<Inctor2, StgTile>();

        foreach (MapDesignTile t in map.tiles.Values)
        {
            StgTile tile = new StgTile();
            tile.terrain_eva = t.eva;

            //禁止地块仍然要能走同方向的同色地块，猫猫圈地嘛
            if (t.data.ContainsKey("SP_PASSABLE"))
            {
                tile.terrain_eva = MapDesignTileEva.GROUND;
            }

            tile.pos = level_data.GetFlip(t.pos);

            tile.effect = t.effect;
            tile.unlocked_by_unit = true;

            this.map_manager.dic_tiles.Add(tile.pos, tile);
        }

        // The decoration layer receives the design itself, not the flipped tile dictionary.
        this.map_deco.LoadMap(map);
    }

    public void CreateNavMesh()
    {
        navmesh.BuildNavMeshTiles();
    }

    /// <summary>
    /// Reads map_manager.dic_tiles, so SetupTerrain must run first. The energy-zone layer is only
    /// linked here and is drawn later by EnterSelecting.
    /// </summary>
    public void RenderTerrain()
    {
        //---------------最下面一层简单的
        map_render_simple.Init();
        map_render_simple.LinkData(map_manager.dic_tiles);
        map_render_simple.Render_SGT();

        //-------------中间一层地块效果
        map_render_eng.LinkData(map_manager.dic_tiles);

        //--------------最上面一层的SP_地块
        map_render_spm.empty_tile_name = level_data.map_design.empty_tile_name;
        map_render_spm.Init();
        map_render_spm.map_flip = level_data.map_flip;
        map_render_spm.SetData(level_data.map_design.tiles);
        map_render_spm.Render_SGT();

        //-------------小地图的相机适应
        float cam_size_x = (float)level_data.map_design.cam_size_x / 2;
        float cam_size_y = (float)level_data.map_design.cam_size_y / 2;

        // A quarter or three-quarter turn swaps the map's width and height, so the half sizes are
        // swapped to match.
        if (level_data.map_flip == MapFlipStrategy.ROT_90 || level_data.map_flip == MapFlipStrategy.ROT_270)
        {
            float t = cam_size_x;
            cam_size_x = cam_size_y;
            cam_size_y = t;
        }

        // Example: cam sizes 40 by 30 give halves 20 and 15, and the minimap size becomes max(17,
        // 12), which is 17.
        minimap_cam.orthographicSize = Mathf.Max(cam_size_x - 3, cam_size_y - 3);

        //--------------世界边缘
        //取场地的最大横向长度和最大竖向长度
        int q = 5;
        // The border is inset by q from each half size. Example: halves 20 and 15 give a minimum
        // of (-15, -10) and a maximum of (15, 10).
        world_edge.SetVector("_BorderMin", new Vector4(q - cam_size_x, q - cam_size_y, 0, 0));
        world_edge.SetVector("_BorderMax", new Vector4(cam_size_x - q, cam_size_y - q, 0, 0));

        //-------------掩板----------

        MapGen gen = new MapGen();
        gen.design = level_data.map_design;
        gen.GenColorMask();

        // The colour mask is applied only when the top renderer is a TerrainRender_NEW; other
        // renderers skip it.
        if (map_render_spm as TerrainRender_NEW)
        {
            (map_render_spm as TerrainRender_NEW).SetColorMask(
                gen.design.dic_color_terrain,
                gen.design.map_size_x,
                gen.design.map_size_y,
                level_data.map_flip);
        }
    }

    /// <summary>
    /// Duplicate names are ignored. Example: Pause("a"), Pause("b"), UnPause("a") still leaves the
    /// game paused until "b" is released.
    /// </summary>
    public void Pause(string str)
    {
        if (pause_elements.Contains(str)) return;

        pause_elements.Add(str);

        paused = pause_elements.Count > 0;
    }

    public void UnPause(string str)
    {
        // Releasing a name that was never added changes nothing.
        if (!pause_elements.Contains(str)) return;

        pause_elements.Remove(str);

        paused = pause_elements.Count > 0;
    }


    private float timer_second = 0f;

    private STG_Unit focus_fire_target;

    /// <summary>
    /// Each hit to a core unit reduces the shared pool; once it is at or below zero, the damaged
    /// unit is reported to level_data.CoreUnitDie.
    /// </summary>
    public void OnCoreUnitDam(STG_Unit unit, float damage)
    {
        ghp -= damage;
        if (ghp <= 0)
        {
            level_data.CoreUnitDie(unit);
        }
    }

    /// <summary>
    /// Capped at the campaign's ghp_max; there is no lower bound here.
    /// </summary>
    public void AddGHP(float value)
    {
        ghp = ghp + value;
        if (ghp > level_data.cpscript.ghp_max)
        {
            ghp = level_data.cpscript.ghp_max;
        }
    }

    /// <summary>
    /// Like OnCoreUnitDam, but the level's player base is reported as the dying unit.
    /// </summary>
    public void SubGHP(float value)
    {
        ghp = ghp - value;
        if (ghp <= 0)
        {
            level_data.CoreUnitDie(level_data.player_base);
        }
    }

    /// <summary>
    /// Clears every unit's effect host in unit_manager.all, then the scene-level host.
    /// </summary>
    public void CleanAllEffect()
    {
        foreach(STG_Unit unit in unit_manager.all.Keys)
        {
            unit.effect_host.ClearAllEffects();
        }
        effect_host.ClearAllEffects();
    }

    /// <summary>
    /// Nearest cell by rounding; Mathf.RoundToInt sends halves to the even integer, so (2.5, 3.6)
    /// becomes (2, 4).
    /// </summary>
    public static Inctor2 toGrid(Vector2 wpos)
    {
        return new Inctor2(Mathf.RoundToInt(wpos.x), Mathf.RoundToInt(wpos.y));
    }

    /// <summary>
    /// Example: (-0.5, 1.7) becomes (-1, 1).
    /// </summary>
    public static Inctor2 toLeftBotGrid(Vector2 wpos)
    {
        return new Inctor2(Mathf.FloorToInt(wpos.x), Mathf.FloorToInt(wpos.y));
    }

    /// <summary>
    /// Example: (-0.5, 1.7) becomes (0, 2).
    /// </summary>
    public static Inctor2 toRightTopGrid(Vector2 wpos)
    {
        return new Inctor2(Mathf.CeilToInt(wpos.x), Mathf.CeilToInt(wpos.y));
    }

    public static Vector2 toWP(Inctor2 pos)
    {
        return new Vector2(Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y));
    }

    /// <summary>
    /// Returns its input unchanged; the building methods pass a Vector2 here, so their half-cell
    /// offset for size-2 buildings survives.
    /// </summary>
    public static Vector2 toWP(Vector2 pos)
    {
        return pos;
    }

    public static Vector3 getScreenCenterWP()
    {
        // The viewport centre is projected through the main camera and flattened onto the z = 0
        // plane.
        Vector3 inputs = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f));
        inputs.z = 0;
        return inputs;
    }

    public static Vector3 getMouseWP()
    {
        // Uses a depth of 10 in front of the main camera for the screen-to-world conversion.
        Vector3 minputs = Input.mousePosition;
        minputs.z = 10;
        return Camera.main.ScreenToWorldPoint(minputs);
    }

    public static Vector2 GetRandomPos_Ring(Vector2 center, float max, float min = 0)
    {
        // A random direction scaled to the mid radius plus a random offset within half the ring
        // width. Example: max 5, min 1 give mid 3 and radius 2, so results lie between 1 and 5
        // units from center, though not evenly spread.
        float mid = (max + min) / 2f;
        float radius = (max - min) / 2f;
        return center + UnityEngine.Random.insideUnitCircle.normalized * mid + UnityEngine.Random.insideUnitCircle * radius;
    }

    public delegate int Callback_CanBuild(Inctor2 inc, int bd_size, bool drop_bd, bool check_fog, bool check_monster = true, bool req_power_zone = false);
    /// <summary>
    /// Skips dead or null victims. Non-persistent hits may be evaded; attack stat and crit add in,
    /// then crit, skill and victim multipliers apply, defence is subtracted and the result floored
    /// at 1. Example: base 10, atk 5, no crit, multipliers 1, def 4 gives 11.
    /// </summary>
    public void Damage(WeaponData weapon, STG_Unit victim, float base_damage, bool persistent = false,bool no_more_filter = false)
    {
        if (victim == null || victim.dead) return;

        if (!persistent)
        {
            // Evasion comes from ConstData.GetSmoothRate of the victim's evade value; a successful
            // roll shows a localized float text, raises EVENT_Evade and ends the call.
            float rate = ConstData.GetSmoothRate(victim.unit_data.evade.value);
            if (rate > 0)
            {
                float r = UnityEngine.Random.Range(0f, 1f);
                if (r <= rate)//闪避！
                {
                    STG.self.GetFloatText().Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("STG", "hint_evade"),
                        victim.transform.position,
                        0.8f);
                    victim.EVENT_Evade?.Invoke();
                    return;
                }
            }
        }

        float damage_multi = 1;
        float crit_rate = 0;
        float crit_multi = 2;

        if (weapon != null && weapon.owner_unit != null && weapon.owner_unit.unit_data != null)
        {
            base_damage += weapon.owner_unit.unit_data.atk.value;
            crit_rate += weapon.owner_unit.unit_data.crit.value;
        }

        if(weapon != null)
        {
            // Each weapon crit level adds 0.05 to the crit chance. Example: unit crit 0.1 and
            // crit_level 2 give 0.2.
            crit_rate += weapon.crit_level.value * 0.05f;
            // crit_multi is replaced by ten times the crit rate, but never less than 1, whenever a
            // weapon exists, so the default of 2 applies only to weapon-less damage. Example:
            // crit_rate 0.2 gives a multiplier of 2, and 0.1 or less gives 1.
            crit_multi = Mathf.Max(1f, crit_rate * 10f);
        }

        bool critical = false;
        if (!persistent)//持续伤害不会暴击
        {
            // Persistent damage never rolls a crit; a crit multiplies by crit_multi times a random
            // 0.9 to 1.2.
            critical = UnityEngine.Random.Range(0f, 1f) <= crit_rate;

            if (critical)//暴击
            {
                if (weapon.owner_unit != null)
                    weapon.owner_unit.EVENT_Critical?.Invoke(victim);
                damage_multi *= (crit_multi * UnityEngine.Random.Range(0.9f, 1.2f));
            }
        }

        if (weapon != null && weapon.skill != null)
        {
            damage_multi *= level_data.cpscript.cp_data.skill_dam_mul.value;
        }

        damage_multi *= victim.unit_data.hurt_dam_mul.value;

        float damage = base_damage * damage_multi;
        damage -= victim.unit_data.def.value;

        // The floor of 1 is applied before god mode and before the damage events, which may still
        // change the amount.
        if (damage < 1)
        {
            damage = 1;
        }

        // The debug god mode overrides the computed value: monsters take 10000, everyone else
        // takes 0.
        if (STG_Debug.mode_god)
        {
            if (victim.fraction == Fraction.MONSTER)
                damage = 10000;
            else
                damage = 0;
        }

        //----------------------------------------

        STG_Unit STG_Damage_Attacker = null;
        if (weapon != null)
            STG_Damage_Attacker = weapon.owner_unit;

        //伤害事件

        if (STG_Damage_Attacker != null)
            STG_Damage_Attacker.EVENT_CAUSE_DAMAGE_BEFORE?.Invoke(ref victim, ref damage);
        // Both events pass values by ref, so handlers may replace the victim, the amount and, for
        // the global event, the attacker before OnDam applies it.
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_DAMAGE?.Invoke(ref STG_Damage_Attacker,ref victim, ref damage);

        // OnDam reports whether the hit killed the victim; the command's kill event depends on
        // that result.
        bool kill = victim.OnDam(damage, persistent, weapon, STG_Damage_Attacker);

        if (STG_Damage_Attacker != null)
            STG_Damage_Attacker.EVENT_DAMAGE_TARGET?.Invoke(victim, damage);

        if (weapon != null && weapon.cmd != null)
        {
            weapon.cmd.EVENT_UNIT_ATTACK?.Invoke(victim);

            if (kill)
            {
                weapon.cmd.EVENT_KILL?.Invoke(victim);
            }
        }
    }

    /// <summary>
    /// Healing lowers the victim's reduced_hp and stops at zero. Example: reduced_hp 30 and a heal
    /// of 50 leave 0.
    /// </summary>
    public void Heal(STG_Unit attacker,STG_Unit victim,float base_value,SD_Weapon weapon = null)
    {
        if(victim.reduced_hp > 0)
        {
            victim.reduced_hp -= base_value;
            if (victim.reduced_hp < 0)
                victim.reduced_hp = 0;
        }
    }

    /// <summary>
    /// Returns null without effect when target or sd is null; otherwise the target's own effect
    /// host does the work.
    /// </summary>
    public Effect AddUnitEffect(SD_Effect sd, STG_Unit target, STG_Unit source = null, float duration = -1)
    {
        if (target == null) return null;
        if (sd == null) return null;

        return target.effect_host.AddUnitEffect(sd, source, duration);
    }

    /// <summary>
    /// Requires a non-null cmd. Building targeting shows the energy-zone layer and building lines,
    /// other targeting shows the skill cover; building and skill commands also slow time. Skill
    /// commands add range hints around the hero, towers or buildings and may dim the fog.
    /// </summary>
    public void EnterSelecting(System.Action<Vector3> cb, bool bding, EqCmd cmd)
    {
        this.selecting = true;
        this.callback_selector = cb;

        building_lines.SetActive(false);
        skill_cover.SetActive(false);

        if (bding)
        {
            this.map_render_eng.Render();
            this.map_render_eng.gameObject.SetActive(true);
            building_lines.SetActive(true);
        }
        else
        {
            this.skill_cover.SetActive(true);
        }

        //----------------
        if (cmd is EqCmd_BD || cmd is EqCmd_SKILL)
        {
            // Both scales drop to 0.1, so game_delta_time in Update is reduced tenfold as well;
            // ExitSelecting restores both to 1.
            STG.game_time_scale = 0.1f;
            Time.timeScale = 0.1f;
        }


        if (cmd.skill != null)
        {
            float size = cmd.skill.sd_skill.mark_size;

            // A mark_size of zero falls back to the main weapon's aoe_size when it has one.
            if (size == 0 && cmd.weapon_main != null && cmd.weapon_main.HasValue("aoe_size"))
            {
                size = cmd.weapon_main.Get<float>("aoe_size").value;
            }

            // Hero-based hints and the cast range ring appear only while a hero unit exists.
            if (self.hero_unit != null)
            {
                if (cmd.HasValue("from_hero") && cmd.Get<bool>("from_hero").value)
                {
                    skill_area_hints.Add(VEffect.CreateAtUnit("SKILL_HINT_RANGE", self.hero_unit, true, 0f, size));
                }

                if (cmd.cast_range.value > 0)
                {
                    cast_range.SetActive(true);
                    cast_range.transform.position = hero_unit.transform.position;
                    // The ring is sized to 90% of half the cast range. Example: a cast range of 10
                    // gives a scale of 4.5.
                    cast_range.transform.localScale = Vector3.one * cmd.cast_range.value / 2 * 0.9f;
                }
            }

            // Tower-targeted skills get a hint at the player base, at every completed node with a
            // core unit and at every unit whose telepoint flag is set.
            if (cmd.HasValue("to_tower") && cmd.Get<bool>("to_tower").value)
            {
                skill_area_hints.Add(VEffect.CreateAtPos("SKILL_HINT_RANGE", player_base_pos, size, true, 0f));

                foreach (MapNode node in level_data.nodes)
                {
                    if (node.completed && node.core_unit != null)
                    {
                        skill_area_hints.Add(VEffect.CreateAtPos("SKILL_HINT_RANGE", toWP(node.pos), size));
                    }
                }


                foreach (STG_Unit unit in unit_manager.all.Keys)
                {
                    if (unit.unit_data.telepoint.value == true)
                    {
                        skill_area_hints.Add(VEffect.CreateAtUnit("SKILL_HINT_RANGE", unit, true, 0f, size));
                    }
                }
            }

            if (cmd.HasValue("to_bd") && cmd.Get<bool>("to_bd").value)
            {
                // Only player buildings with colliders receive hints.
                foreach (STG_Unit unit in unit_manager.player.Keys)
                {
                    if (unit.no_collider == false && unit.sd.unit_type == UNIT_TYPE.BD)
                    {
                        skill_area_hints.Add(VEffect.CreateAtUnit("SKILL_HINT_RANGE", unit, true, 0f, size));
                    }
                }
            }

            // ignore_fow defaults to true, so the fog is dimmed only when a command explicitly
            // sets it to false.
            if (cmd.sd.main.GetAsBool("ignore_fow", true) == false)
            {
                fow.fow_render.SetBlend(0.75f);
            }
        }
    }

    /// <summary>
    /// Undoes EnterSelecting: clears both callbacks, restores both time scales to 1 even when they
    /// were not lowered, hides the overlays and ends every area hint in reverse order.
    /// </summary>
    public void ExitSelecting()
    {
        this.selecting = false;
        this.callback_selector = null;
        this.callback_canbuild = null;

        STG.game_time_scale = 1f;

        Time.timeScale = 1f;

        building_lines.SetActive(false);
        skill_cover.SetActive(false);
        this.map_render_eng.gameObject.SetActive(false);
        cast_range.SetActive(false);

        for(int i = skill_area_hints.Count - 1; i >= 0; i--)
        {
            skill_area_hints[i].End();
            skill_area_hints.RemoveAt(i);
        }

        fow.fow_render.SetBlend(0f);
    }

    /// <summary>
    /// Keeps one reusable ring, created on the first call and moved and resized afterwards. The
    /// cast range ring uses the same 90% sizing as EnterSelecting and needs a living hero.
    /// </summary>
    public void SetDragAreaRing(Vector3 wp,float size,EqCmd cmd)
    {
        if(drag_area_ring == null)
        {
            drag_area_ring = VEffect.CreateAtPos("SKILL_HINT_RANGE", wp);
        }

        drag_area_ring.gameObject.SetActive(true);
        drag_area_ring.transform.position = wp;

        drag_area_ring.AdjustSize(size);

        if(hero_unit != null && !hero_unit.dead && cmd.cast_range.value > 0)
        {
            cast_range.SetActive(true);
            cast_range.transform.position = hero_unit.transform.position;
            cast_range.transform.localScale = Vector3.one * cmd.cast_range.value / 2 * 0.9f;
        }
    }

    public void EnterDragging(CmdBaseType type)
    {
        ui.SwitchDragging(true);

        // Only troop, building and skill types set a hint text; other types leave the previous
        // text in place.
        switch (type)
        {
            case CmdBaseType.TROOP:
                this.ui.drag_bar_text.text = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "hint_cancel_troop");
                break;
            case CmdBaseType.BD:
                this.ui.drag_bar_text.text = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "hint_cancel_build");
                break;
            case CmdBaseType.SKILL:
                this.ui.drag_bar_text.text = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "hint_cancel_skill");
                break;
        }
    }

    /// <summary>
    /// Hides the drag ring only when it has been created.
    /// </summary>
    public void ExistDragging()
    {
        ui.SwitchDragging(false);
        if(drag_area_ring)
            drag_area_ring.gameObject.SetActive(false);
    }

    /// <summary>
    /// A cost of zero or less skips its check, so CanAfford(60) with 50 metal is false and
    /// CanAfford(0, 5) with 10 energy is true. Nothing is deducted.
    /// </summary>
    public bool CanAfford(float cost_metal, float cost_eng = 0, float cost_ammo = 0)
    {
        if (cost_metal > 0 && this.metal < cost_metal)
            return false;

        if (cost_eng > 0 && this.eng < cost_eng)
            return false;

        if (cost_ammo > 0 && this.ammo < cost_ammo)
            return false;

        return true;
    }

    public void SelectButton(CMN_BTN selectableButton)
    {
        // Any pending build position is cleared and dragging ends before the selection changes.
        self.temp_bd_sel_pos = null;

        this.ExistDragging();

        if (selected_button != null)
        {
            selected_button.DeSelect();
        }

        selected_button = selectableButton;

        // A null argument deselects the previous button and passes null to the context panel.
        if (selected_button)
        {
            selected_button.Select();
        }

        ui.eqbtn_context.SetBtn(selected_button);
    }

    public STG_Unit BuildBD(string sd_name, Inctor2 wpos, Fraction frac, EqCmd cmd = null)
    {
        // An unknown unit name logs a message and returns null instead of throwing, unlike the
        // other build methods, which index the dictionary directly.
        if (SDBase<SD_UNIT>.Has(sd_name) == false)
        {
            Debug.Log("SD_UNIT dont have" + sd_name);
            return null;
        }

        SD_UNIT sd = SDBase<SD_UNIT>.dic[sd_name];

        Vector3 spawn;

        // Example: grid (3, 4) with size 2 spawns at (3.5, 4.5), the corner shared by the four
        // cells.
        if (sd.bd_size == 2)//偶数规模的建筑模型placing在两个grid的交界处
        {
            spawn = toWP(wpos.toVector() + new Vector2(0.5f, 0.5f));
        }
        else
            spawn = toWP(wpos.toVector());

        // Applies to monster buildings of size 1 and 2 only.
        if (sd.bd_size < 3 && frac == Fraction.MONSTER)//怪物的挡板和圆石有一点位置偏差
        {
            spawn += (Vector3)UnityEngine.Random.insideUnitCircle * MONSTER_BD_RD_OFFSET;
        }

        //------------------------------

        STG_Unit unit;
        // Without a command the unit is plain; when the command's summon has this sd, it is
        // created as a summon; otherwise it is built from the command.
        if (cmd == null)
        {
            unit = STG_Unit.CreateUnit(sd, frac, spawn);
        }
        else if (cmd.unit_smn != null && sd == cmd.unit_smn.sd)
        {
            unit = STG_Unit.CreateUnitAsSMN(cmd, frac, spawn);
        }
        else
        {
            unit = STG_Unit.CreateUnitWithCMD(cmd, frac, spawn);
        }

        // The grid position is stored before activation, and buildable cells are refreshed after
        // the new unit exists.
        unit.bd_pos = wpos;
        unit.DoActivate();

        map_manager.RefreshBuildable();
        return unit;
    }

    /// <summary>
    /// Places a BUILDING_DELEGATE placeholder at the spawn point and returns it. Its
    /// building-delegate effect later runs the callback, which calls BuildBD and passes the
    /// finished unit, or null, to callback.
    /// </summary>
    public STG_Unit BuildBDWithProcess(string sd_name, Inctor2 wpos, Fraction frac, EqCmd cmd = null,System.Action<STG_Unit> callback = null)
    {
        SD_UNIT sd = SDBase<SD_UNIT>.dic[sd_name];

        Vector3 spawn;

        if (sd.bd_size == 2)//偶数规模的建筑模型placing在两个grid的交界处
        {
            spawn = toWP(wpos.toVector() + new Vector2(0.5f, 0.5f));
        }
        else
            spawn = toWP(wpos.toVector());

        STG_Unit unit = STG_Unit.CreateUnit(SDBase<SD_UNIT>.dic["BUILDING_DELEGATE"], frac, spawn) ;

        unit.bd_pos = wpos;

        var v = unit.effect_host.GetEffect(SDBase<SD_Effect>.dic["BUILDING_DELEGATE"]) as Effect_UNIT_BuildingDelegate;
        v.SetUp(sd, cmd, () => {
            var u = BuildBD(sd_name, wpos, frac, cmd);
            callback?.Invoke(u);
        });

        return unit;
    }


    /// <summary>
    /// Same flow as BuildBDWithProcess, but the placeholder is the BUILDING_DELEGATE_CORE unit; its
    /// effect is still looked up under BUILDING_DELEGATE.
    /// </summary>
    public STG_Unit BuildCoreBDWithProgress(string sd_name, Inctor2 wpos, Fraction frac, EqCmd cmd = null, System.Action<STG_Unit> callback = null)
    {
        SD_UNIT sd = SDBase<SD_UNIT>.dic[sd_name];

        Vector3 spawn;

        if (sd.bd_size == 2)//偶数规模的建筑模型placing在两个grid的交界处
        {
            spawn = toWP(wpos.toVector() + new Vector2(0.5f, 0.5f));
        }
        else
            spawn = toWP(wpos.toVector());

        STG_Unit unit = STG_Unit.CreateUnit(SDBase<SD_UNIT>.dic["BUILDING_DELEGATE_CORE"], frac, spawn);

        unit.bd_pos = wpos;

        var v = unit.effect_host.GetEffect(SDBase<SD_Effect>.dic["BUILDING_DELEGATE"]) as Effect_UNIT_BuildingDelegate;
        v.SetUp(sd, cmd, () => {
            var u = BuildBD(sd_name, wpos, frac, cmd);
            callback?.Invoke(u);
        });

        return unit;
    }

    /// <summary>
    /// Spawns the hero's worker unit at whichever is closest to the building spot: the initial base
    /// position or a player spawner. Example: base 10 units away and a spawner 4 units away puts
    /// the worker at the spawner. The worker guards the grid cell, and its architect effect
    /// receives the build data and callback.
    /// </summary>
    public void BuildBDWithArchitect(string sd_name, Inctor2 wpos, Fraction frac, EqCmd cmd = null, System.Action<STG_Unit> callback = null)
    {
        SD_UNIT sd = SDBase<SD_UNIT>.dic[sd_name];

        Vector3 spawn;

        if (sd.bd_size == 2)//偶数规模的建筑模型placing在两个grid的交界处
        {
            spawn = toWP(wpos.toVector() + new Vector2(0.5f, 0.5f));
        }
        else
            spawn = toWP(wpos.toVector());

        SD_UNIT worker = SDBase<SD_UNIT>.dic[level_data.cpscript.heroData.sd_hero.unit_worker];

        Vector2 pos = player_base_pos;
        float dis = Vector2.Distance(spawn, player_base_pos);

        foreach (STG_Unit u in unit_manager.player_spawner)
        {
            float dis_it = Vector2.Distance(spawn, u.transform.position);
            if (dis_it < dis)
            {
                dis = dis_it;
                pos = u.transform.position;
            }
        }

        STG_Unit unit = STG_Unit.CreateUnit(worker, frac, pos);
        unit.unit_ai.guard_pos = wpos.toVector();

        var v = unit.effect_host.GetEffect(SDBase<SD_Effect>.dic["ARCHITECT_DELEGATE"]) as Effect_UNIT_ArchitectDelegate;
        v.SetUp(sd, wpos, cmd,callback);
    }

    /// <summary>
    /// Because metal and eng are assigned through their properties, the starting amounts raise
    /// change events. max_eng equals the starting eng, so energy begins full, and build charge
    /// begins at its maximum of 3.
    /// </summary>
    internal void InitCmnValues()
    {
        metal = level_data.cpscript.heroData.sd_hero.po_values.GetAsFloat("metal", 0);
        eng = level_data.cpscript.heroData.sd_hero.po_values.GetAsFloat("eng", 0);
        max_eng = new SuperValue<float>(eng);
        float pop_value = level_data.cpscript.heroData.sd_hero.po_values.GetAsFloat("pop", 0);
        max_pop = new SuperValue<float>(pop_value).SetMax(40f);
        float builder_value = level_data.cpscript.heroData.sd_hero.po_values.GetAsFloat("builder", 0);
        builders = new SuperValue<float>(builder_value);
        factories = new SuperValue<float>(0);
        ammo_max = new SuperValue<float>(0);
        ammo_produce = new SuperValue<float>(0);
        ammo = 0;
        build_charge_max = new SuperValue<float>(3);
        build_charge_rate = new SuperValue<float>(25 / 1000f);
        build_charge = build_charge_max.value;
        eleball_max = new SuperValue<float>(0);
        eleball_produce = new SuperValue<float>(0);
        eleball_produce_mul = new SuperValue<float>(1);
        eleball = 0;
    }

    /// <summary>
    /// Indexes the unit dictionary directly, so an unknown name throws KeyNotFoundException.
    /// </summary>
    public STG_Unit CreateUnitFromSD(string sd_name, Vector3 init_pos, Fraction frac = Fraction.PLAYER)
    {
        return STG_Unit.CreateUnit(SDBase<SD_UNIT>.dic[sd_name], frac, init_pos);
    }

    /// <summary>
    /// Recreates the unit for the player in the same way it was first made: a command's main unit,
    /// a command's summon, or a plain unit. A unit whose command matches neither yields null. Drone
    /// targets are copied from the old unit.
    /// </summary>
    public STG_Unit ReviveUnit(STG_Unit unit, Vector3 new_pos)
    {
        VEffect_IconFloater.CreateVEffect_IconFloater(unit.GetBodyCenter(), IconDic.self.Get("system", "REVIVE"));

        STG_Unit reviveUnit = null;

        if (unit.cmd != null)
        {
            if (unit.cmd.unit_main != null && unit.sd == unit.cmd.unit_main.sd)
            {
                reviveUnit = STG_Unit.CreateUnitWithCMD(unit.cmd, Fraction.PLAYER, new_pos);
            }
            else if (unit.cmd.unit_smn != null && unit.sd == unit.cmd.unit_smn.sd)
            {
                reviveUnit = STG_Unit.CreateUnitAsSMN(unit.cmd, Fraction.PLAYER, new_pos);
            }
        }
        else
        {
            reviveUnit = STG_Unit.CreateUnit(unit.sd, Fraction.PLAYER, new_pos);
        }

        if (reviveUnit != null)
        {
            if(reviveUnit.move is IDrone)
            {
                (reviveUnit.move as IDrone).SetDroneTarget((unit.move as IDrone).GetDroneTarget());
            }

            reviveUnit.SetAsStationed(0.0f);
            VEffect.CreateAtPos("BS_RETURN_UNIT", reviveUnit.transform.position);
        }

        return reviveUnit;
    }

    /// <summary>
    /// The coroutine runs on this component, so the callback never fires if the scene object is
    /// destroyed first. Both waits use scaled time: during selection at timeScale 0.1, a 1 s delay
    /// takes about 10 real seconds.
    /// </summary>
    public void DoUnitCreateFX(Vector2 wpos, Action<Vector2> onCreate, string fx = "U_DROPPOD_S", float delay = 1, float wait = 0)
    {
        StartCoroutine(proc_DoUnitCreateFX(wpos, onCreate, fx, delay, wait));
    }

    IEnumerator proc_DoUnitCreateFX(Vector2 wpos, Action<Vector2> onCreate, string fx = "U_DROPPOD_S", float delay = 1, float wait = 0)
    {
        if (wait > 0)
        {
            yield return new WaitForSeconds(wait);
        }

        VEffect.CreateAtPos(fx, wpos);

        yield return new WaitForSeconds(delay);

        onCreate(wpos);
    }

    public void WaitThanDo(float time,Action cb)
    {
        StartCoroutine(proc_waitThenDo(time, cb));
    }

    /// <summary>
    /// Same scaled-time wait as proc_DoUnitCreateFX; a null callback is allowed.
    /// </summary>
    IEnumerator proc_waitThenDo(float time,Action cb)
    {
        yield return new WaitForSeconds(time);
        cb?.Invoke();
    }

    public void AddTech(SD_Tech sd)
    {
        // The tech is recorded in the campaign before the hero's command refresh, so the refresh
        // sees it.
        level_data.cpscript.AddTech(sd);
        level_data.temp_hero.RefCMDToSTG();
    }

    public GameObject tp_FloatText;
    /// <summary>
    /// Each call instantiates a fresh copy of the template under this object and activates it, so
    /// the template itself can stay inactive.
    /// </summary>
    public FloatText GetFloatText()
    {
        var go = GameObject.Instantiate(tp_FloatText,this.transform);
        go.SetActive(true);
        return go.GetComponent<FloatText>();
    }

    /// <summary>
    /// Returns null when the Resources path loads nothing; otherwise the copy is activated and
    /// returned.
    /// </summary>
    public GameObject CreateRes(string path,Transform parent = null)
    {
        var go = Resources.Load<GameObject>(path);

        if (go == null) return null;

        GameObject go2 = null;

        if (parent != null)
        {
            go2 = Instantiate(go, parent);
        }
        else
        {
            go2 = Instantiate(go);
        }

        go2.SetActive(true);

        return go2;
    }

    /// <summary>
    /// Returns null when the prefab is missing or the copy lacks a T component.
    /// </summary>
    public T CreateRes<T>(string path, Transform parent = null) where T : Component
    {
        var go = Resources.Load<GameObject>(path);

        if (go == null) return null;

        GameObject go2 = null;

        if (parent != null)
        {
            go2 = Instantiate(go, parent);
        }
        else
        {
            go2 = Instantiate(go);
        }

        go2.SetActive(true);

        return go2.GetComponent<T>();
    }

    public GameObject main_cam_outer;
    /// <summary>
    /// Hits more than 6 units from the main camera are ignored. DOKill stops a running shake first,
    /// so shakes restart rather than stack; the strength is 0.2 times force.
    /// </summary>
    public void ShakeScreen(Vector2 wp, float force = 1, float time = 0.1f)
    {
        if (((Vector2)Camera.main.transform.position - wp).magnitude > 6)
        {
            return;
        }

        main_cam_outer.transform.DOKill();

        main_cam_outer.transform.DOShakePosition(time, 0.2f * force);
    }

    private void OnDestroy()
    {
        UnBindStatisticsEvent();
    }

    /// <summary>
    /// Subscribes the six statistics handlers below; UnBindStatisticsEvent removes the same six.
    /// </summary>
    protected void BindStatisticsEvnet()
    {
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_CREATE += OnUnitCreate;
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_KILLED += OnUnitKilled;
        SingletonCMN<GlobalEvent>.self.EVENT_NODE_LOST += OnNodeLost;
        SingletonCMN<GlobalEvent>.self.EVENT_METAL_CHANGE += OnMetalChange;
        SingletonCMN<GlobalEvent>.self.EVENT_GET_ITEM += OnGetItem;
        SingletonCMN<GlobalEvent>.self.CMD_USE += OnCmdUse;
    }

    protected void UnBindStatisticsEvent()
    {
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_CREATE -= OnUnitCreate;
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_KILLED -= OnUnitKilled;
        SingletonCMN<GlobalEvent>.self.EVENT_NODE_LOST -= OnNodeLost;
        SingletonCMN<GlobalEvent>.self.EVENT_METAL_CHANGE -= OnMetalChange;
        SingletonCMN<GlobalEvent>.self.EVENT_GET_ITEM -= OnGetItem;
        SingletonCMN<GlobalEvent>.self.CMD_USE -= OnCmdUse;
    }

    protected void OnUnitCreate(STG_Unit u)
    {
        // Only units created with a command count toward unit_created.
        if (u.cmd != null)
        {
            level_data.unit_created++;
        }
    }

    protected void OnUnitKilled(STG_Unit attacker, STG_Unit vitim)
    {
        if (vitim == null) return;

        // A player unit counts as lost only when a monster killed it; every dead monster counts as
        // killed, whoever the attacker was.
        if (attacker != null && attacker.fraction == Fraction.MONSTER && vitim.fraction == Fraction.PLAYER)
        {
            level_data.unit_lost++;
        }

        if (vitim.fraction == Fraction.MONSTER)
        {
            level_data.unit_killed++;
        }
    }

    protected void OnNodeLost(MapNode node)
    {
        if (node is Node_Resource)
        {
            level_data.resource_point_lost++;
        }
    }

    /// <summary>
    /// Positive changes add to metal_get, negative ones add their size to metal_used. Example: a
    /// change of -30 adds 30 to metal_used.
    /// </summary>
    protected void OnMetalChange(float value)
    {
        if (value > 0)
        {
            level_data.metal_get += value;
        }
        else
        {
            level_data.metal_used -= value;
        }
    }

    protected void OnGetItem(EqCmd item)
    {
        level_data.item_get++;
    }

    /// <summary>
    /// Common items count toward item_used and report a USE event; instant and direct items report
    /// only an INSTANT event and are not counted.
    /// </summary>
    protected void OnCmdUse(EqCmd cmd)
    {
        if (cmd.purpose == CmdPurpose.ITEM_COMMON)
        {
            level_data.item_used++;
            SingletonCMN<TAManager>.self.ItemEvent(TAManager.ITEM_GET_ACTION.USE, cmd);
        }

        if (cmd.purpose == CmdPurpose.ITEM_INSTANT || cmd.purpose == CmdPurpose.ITEM_DIRECT)
        {
            SingletonCMN<TAManager>.self.ItemEvent(TAManager.ITEM_GET_ACTION.INSTANT, cmd);
        }
    }
}
