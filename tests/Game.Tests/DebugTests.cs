/*
 * These tests drive the game headless from xUnit. Each test loads a scene or starts a
 * QuickTestData setup, advances frames with Engine.Step or Engine.Run, and acts through Play and
 * Program.Command strings that call a named object's method, press a key or click a button. RunTo
 * steps until a condition holds and then asserts it, so a state that never comes fails the test
 * instead of hanging it. Quick builds a bench-map setup that each test adjusts before DoTest. The
 * asserts then read static singletons such as STG.self, STG_Debug and GlobalObject.self.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Job: quick tests, bench tests and the debug console (debugging allowed).
public class DebugTests : GameTest
{

    /// <summary>
    /// Stops stepping as soon as done is true, or after frames steps (900 by default). The final
    /// Assert checks done once more, so a condition first met on the last step still passes.
    /// </summary>
    static void RunTo(Func<bool> done, int frames = 900)
    {
        for (int i = 0; i < frames && !done(); i++) Engine.Step();
        Assert.True(done());
    }

    /// <summary>
    /// Init runs before map_name and scripts are set, so these two override whatever Init left
    /// there. Callers then change mode, level_name or other fields and call DoTest themselves.
    /// </summary>
    static QuickTestData Quick(params string[] scripts)
    {
        SingletonCMN<GlobalObject>.self.Touch();         // the game is up, as where the quick test starts
        var d = new QuickTestData();
        d.Init();
        d.map_name = "BENCH_TEST_BATTLE";
        d.scripts.AddRange(scripts);
        return d;
    }

    [Fact]
    public void Bench_button_in_the_main_menu_runs_the_bench_battle_in_STG()
    {
        GlobalObject.self.StartWithConfig(GameStartConfig.GetTestConfig());
        SceneManager.LoadScene("MAIN");
        Engine.Run(2);
        // The general popup is hidden first, then the bench button starts the test. RunTo waits
        // for STG to reach GameState.START.
        Play("call UIPOPUP_General.Hide", "call BenchTest_Button.OnBtn_StartTest");
        RunTo(() => STG.self != null && STG.self.game_state == GameState.START);

        Assert.IsType<LevelData_Empty>(STG.level_data);
        Assert.Equal("BENCH_TEST_BATTLE", STG.level_data.map_name);
        Assert.True(UnityEngine.Object.FindObjectOfType<QuickTestScriptManager>().Has<QuickTest_BenchTest_Battle>());
        Assert.False(STG.self.input.enabled);                                   // BlockInput
        Assert.NotNull(GameObject.Find("DebugSystemInfo"));                      // SystetmInfo
        // Ten frames after START are expected to bring in at least ten first-wave monsters and the
        // minibot troop.
        Engine.Run(10);
        Assert.True(STG.self.unit_manager.monster.Count >= 10);                  // the first wave
        Assert.True(STG.self.eq_troop.Any(c => c.sd.name == "T_HARDCORE_MINIBOT"));
    }

    [Fact]
    public void Quick_test_scripts_attach_and_act_when_the_level_is_prepared()
    {
        // Each string is one quick-test script, with arguments in parentheses and @-separated
        // options. The asserts below check one effect for each script: for example, timeScale 2
        // from TIME_SCALE(2), and a RES_NODE among the target nodes from the Node line.
        Quick("GODMODE", "QUICK_BUILD", "SKIP_INTRO", "TIME_SCALE(2)", "SCAN_LINE(TRUE)", "StandardPlayerArmy",
            "SpawnMonsterGroup(G_BARREN_ASSAULT_1@force=1)", "INIT_HERO", "Node(RES_NODE@x=3@y=3@target)").DoTest();
        RunTo(() => STG.self != null && STG.self.game_state == GameState.START);

        Assert.True(STG_Debug.mode_god && STG_Debug.use_quick_build && STG_Debug.skip_intro);
        Assert.Equal(2f, Time.timeScale);
        Assert.True(STG.self.ui.scan_line.gameObject.activeSelf);
        // Nine command units are expected from StandardPlayerArmy once the stage is at START.
        Assert.Equal(9, STG.self.command.units.Count);
        Assert.NotEmpty(STG.self.unit_manager.monster);
        Assert.NotEmpty(STG.self.eq_hero);
        Assert.Contains(STG.level_data.target_nodes, n => n.sd_node.name == "RES_NODE");
    }

    [Fact]
    public void Quick_test_modes_open_their_scene_and_a_bad_setup_opens_none()
    {
        // A level name with no matching level makes DoTest open no stage, so STG.self is still
        // null one frame later.
        var bad = Quick();
        bad.level_name = "NO_SUCH_LEVEL";
        bad.DoTest();
        Engine.Step();
        Assert.True(STG.self == null);

        var cp = Quick();
        // level_completed 1 is expected to leave the campaign's first level COMPLETED when CPMENU
        // opens.
        cp.mode = GameTestMode.CP;
        cp.level_completed = 1;
        cp.DoTest();
        Engine.Step();
        Assert.Equal("CPMENU", SceneManager.GetActiveScene().name);
        Assert.Equal(LevelDataState.COMPLETED, GlobalObject.self.cur_compaign.cp_logic.levels[0].state);

        var main = Quick();
        main.mode = GameTestMode.MAIN;
        main.DoTest();
        Engine.Step();
        Assert.Equal("MAIN", SceneManager.GetActiveScene().name);

        var lava = Quick();                             // a named level of another stage than the chapter's
        lava.level_name = "LAVA_CRYSTAL";
        lava.DoTest();
        // No frame is stepped here: the campaign's current level and its stage are already set
        // when DoTest returns.
        Assert.Equal("LAVA", GlobalObject.self.cur_compaign.cp_logic.cur_level.stage.name);
    }

    [Fact]
    public void Debug_console_in_a_stage_adds_metal_turns_god_mode_on_and_wins_the_level()
    {
        SceneManager.LoadScene("STG");                  // no level data: the code's test config
        RunTo(() => STG.self != null && STG.self.game_state == GameState.START);
        // Backspace opens the debug popup. The step lets it appear before SwitchPanel 3 picks the
        // panel whose buttons are pressed next.
        Engine.PressKey(KeyCode.Backspace);
        Engine.Step();
        Program.Command("call UIPOPUP_Debug.SwitchPanel 3");
        // Metal is read with the panel already open, so the +1000 is measured against the value
        // just before the button's OnClk.
        float metal = STG.self.metal;
        Program.Command("call UIDebugBtnSIMPLE@增加1000金属.OnClk");
        Assert.Equal(metal + 1000, STG.self.metal);
        Program.Command("call UIDebugBtnBOOL@无敌模式.OnClk");
        Assert.True(STG_Debug.mode_god);
        Program.Command("call UIDebugBtnSIMPLE@立即完成关卡.OnClk");
        // 120 frames give the forced win time to reach the campaign script's state.
        Engine.Run(120);
        Assert.Equal(STG_CP_STATE.LEVEL_WIN, STG.level_data.cpscript.state);
    }

    [Fact]
    public void Debug_console_in_the_campaign_map_changes_base_health_and_completes_the_level()
    {
        var cp = Quick();
        cp.mode = GameTestMode.CP;
        // ghp 1000 gives the campaign base 1000 health, so the -100 button leaves 900.
        cp.ghp = 1000;
        cp.DoTest();
        Engine.Run(3);
        Program.Command("key Backspace");
        Program.Command("call UIPOPUP_Debug.SwitchPanel 2");
        Program.Command("call UIDebugBtnSIMPLE@-100基地血量.OnClk");
        Assert.Equal(900, CPMENU.cpscript.ghp_cur);
        // The next level is read before the button is pressed, because pressing it is expected to
        // make that same object cur_level and mark it COMPLETED.
        var next = CPMENU.cpscript.cp_logic.GetNextLevel();
        Program.Command("call UIDebugBtnSIMPLE@立即完成当前关卡.OnClk");
        Assert.Same(next, CPMENU.cpscript.cp_logic.cur_level);
        Assert.Equal(LevelDataState.COMPLETED, next.state);
    }

    [Fact]
    public void Stage_debug_keys_act_only_with_debugging_allowed()
    {
        SceneManager.LoadScene("STG");
        RunTo(() => STG.self != null && STG.self.game_state == GameState.START);
        float metal = STG.self.metal;
        // With allow_debug still on, key F adds 1000 metal and key G turns god mode on.
        Program.Command("key F");
        Assert.Equal(metal + 1000, STG.self.metal);
        Program.Command("key G");
        Assert.True(STG_Debug.mode_god);

        // Once allow_debug is off, F adds no metal and Backspace opens no UIPOPUP_Debug.
        GlobalObject.self.allow_debug = false;
        Program.Command("key F");
        Program.Command("key Backspace");
        Assert.Equal(metal + 1000, STG.self.metal);
        Assert.Null(UnityEngine.Object.FindObjectOfType<UIPOPUP_Debug>());
    }

    [Fact]
    public void Main_menu_debug_button_shows_only_with_debugging_and_the_console_goes_back_to_config_select()
    {
        // The same start runs twice, first without and then with debugging, so the console steps
        // after the loop run in a game that allows it.
        foreach (bool debug in new[] { false, true })
        {
            Restart();
            var cfg = GameStartConfig.GenWithChannel(TARGET_CHANNEL.GooglePlay);
            cfg.mode = GameStartConfig.StartMode.NEW2;
            cfg.allow_debug = debug;
            GlobalObject.self.StartWithConfig(cfg);
            SceneManager.LoadScene("MAIN");
            Engine.Step();
            // Only the first pass hides this popup before pressing Start.
            if (!debug) Play("call UIPOPUP_General.Hide"); // the first start's cloud save notice
            Play("call UI_MAIN_COVER.OnClk_Start");
            Engine.Run(30);
            Program.Command("call UI_MAIN_Menu.OnBtn_Pause");
            Engine.Step();
            // btn_debug and BenchTest_Button are expected in the pause menu only when allow_debug
            // is true.
            Assert.Equal(debug, GameObject.Find("btn_debug") != null);
            Assert.Equal(debug, GameObject.Find("BenchTest_Button") != null);
        }
        // The pause menu's debug button opens the console. Its back-to-save-select button loads
        // CONFIG_SEL after one step.
        Program.Command("call UI_MAIN_PAUSE.OnBtn_Debug");
        Program.Command("call UIDebugBtnSIMPLE@回到档案选择.OnClk");
        Engine.Step();
        Assert.Equal("CONFIG_SEL", SceneManager.GetActiveScene().name);
    }
}
