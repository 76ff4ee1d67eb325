using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: each test gets a fresh engine, fresh game singletons (the static tables of
/// GlobalSD load once), its own dataPath and the same random draws.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string data_dir;

    protected GameTest()
    {
        data_dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data_dir);
        Program.Channel = "Steam";
        Program.Silent = false; // a scene a test loads is an editor run: CONFIG_SEL is the developer screen
        Restart();
        UnityEngine.Random.InitState(1); // the same draws on every run

    }

    // A fresh engine and fresh game singletons on the same dataPath: the program started again.
    protected void Restart()
    {
        Engine.Reset();
        foreach (var t in typeof(SDManager).Assembly.GetTypes())
        {
            for (var b = t.BaseType; b != null; b = b.BaseType)
            {
                if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(SingletonCMN<>) && b.GetGenericArguments()[0] == t && t != typeof(GlobalSD))
                    b.GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }
        // Static state a run of the program starts with (the last run's objects were destroyed).
        typeof(InputEventManager).GetField("game_running", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        MAINMENU.visit_main_for_first_time = true;
        MAINMENU.direct_start_cp_one = false;
        TAManager.enable = false;
        STG.level_data = null;
        STG_Debug.mode_god = STG_Debug.use_quick_build = STG_Debug.skip_intro = false;
        STG_Debug.use_fow = true;
        STG.game_time_scale = 1;
        Application.dataPath = data_dir;
        Engine.BuildScene = Program.BuildScene;
        Engine.Inspector = Program.Inspect;
    }

    // Typed lines, as a person plays them on the start.
    protected static void Play(params string[] lines)
    {
        foreach (var line in lines) Program.Command(line);
    }

    // A game on the GooglePlay release config (unpaid) in this mode, then MAIN past the first start's
    // cloud save notice and its cover, as a person goes.
    protected static void StartMain(GameStartConfig.StartMode mode)
    {
        MAINMENU.visit_main_for_first_time = true; // a new session
        var cfg = GameStartConfig.GenWithChannel(TARGET_CHANNEL.GooglePlay);
        cfg.mode = mode;
        GlobalObject.self.StartWithConfig(cfg);
        SceneManager.LoadScene("MAIN");
        Engine.Step();
        if (Program.Screen_().Contains("Hint save and purchase 1")) Play("call UIPOPUP_General.Hide");
        Play("call UI_MAIN_COVER.OnClk_Start");
    }

    // Frames until done, at most max (time_scale: the game's clock that much faster meanwhile).
    protected static void RunUntil(Func<bool> done, int max, float time_scale = 0)
    {
        for (int i = 0; i < max && !done(); i++)
        {
            if (time_scale > 0) STG.game_time_scale = time_scale;
            Engine.Step();
        }
        if (time_scale > 0) STG.game_time_scale = 1;
        Assert.True(done());
    }

    // A paid chapter bought as a person buys it (the store approves at the test's own call): MAIN
    // unpaid with every chapter opened, a new campaign, the chapter's option, its buy prompt and the
    // buy window; then its campaign with HARDCORE, on its map.
    protected static void BuyChapterAndStart(string chapter)
    {
        StandardPurchasingModule.TestApprovePurchase(IAPManager.FORMAL_EDITION);
        StartMain(GameStartConfig.StartMode.NEW3);
        Play("call UI_POP_BUY_FORMAL_EDITION.Hide", "call UI_MAIN_Menu.OnBtn_New", "click " + chapter);
        Play("call UIPOPUP_General.OnClk_Btn1", "call UI_POP_BUY_FORMAL_EDITION.OnBtn_BuyNow", "call UIPOPUP_General.OnClk_Btn1");
        Assert.True(GlobalObject.self.main.game_purchased);
        Play("call UIPOPUP_General.Hide", "click btn_confirm", "call UI_Hero_Btn_BIG.Btn_Click", "call UI_HERO_COMPLEX.OnBtn_Confirm");
        RunUntil(() => CPMENU.self != null, 300);
    }

    // The n-th level icon of the campaign map, its info panel's start, LOADING's Continue, then the
    // stage until it starts.
    protected static void EnterLevel(int n)
    {
        Play("click LEVEL_ICON(Clone)#" + n, "call UI_CP_LevelInfo.OnBtn_Start");
        RunUntil(() => SCENE_Loading.self != null && SCENE_Loading.self.btn_continue.gameObject.activeInHierarchy, 400);
        Play("click btn_continue");
        RunUntil(() => STG.self != null && STG.self.game_state == GameState.START, 1200);
    }

    public void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(data_dir, true); } catch (IOException) { }
    }
}
