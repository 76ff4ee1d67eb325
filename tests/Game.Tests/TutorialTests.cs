/*
 * Plays the tutorials from a new game. NewGameAndTutorialPrompt goes through CONFIG_SEL and the
 * main menu to the tutorial prompt, and StartFirstLevel enters the first level from the campaign
 * menu. Inside a level, steps are taken with STG.self.OnTap and the commands' OnPosSelected, as a
 * player's taps would be. Until polls a condition between frame runs, Area reads navmesh modifier
 * areas under a map actor to tell shut gates from open ones, and Alive counts a group's living
 * units. Levels run at a time scale of 4 so that waits finish sooner. Other tests check skips,
 * quitting and the tut_completed_levels value saved in SAVE_MAIN.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;

// Job: the tutorials, from the menu's first New into the tutorial levels, and their skips.
public class TutorialTests : GameTest
{
    // A new game (GooglePlay), the menu's New and a button of the tutorial prompt.
    static void NewGameAndTutorialPrompt(string button)
    {
        // The channel is set before the scene loads, and one Step builds the screen before Play
        // sends its commands in order.
        Program.Channel = "GooglePlay";
        SceneManager.LoadScene("CONFIG_SEL");
        Engine.Step();
        // Hide dismisses the popup shown after the new game starts, OnBtn_New opens the tutorial
        // prompt answered by the given button, and 150 frames pass before the caller checks the
        // scene.
        Play("click 新档：全新", "call UI_ConfigSel_NewGame.OnBtn_StartGame", "call UIPOPUP_General.Hide", "call UI_MAIN_COVER.OnClk_Start",
            "call UI_MAIN_Menu.OnBtn_New", "call UIPOPUP_General." + button, "frames 150");
    }

    /// <summary>
    /// Clicks the level icon and starts the level, then waits for the loading scene, presses its
    /// Continue and lets 100 frames run.
    /// </summary>
    static void StartFirstLevel() =>
        Play("click LEVEL_ICON(Clone)", "call UI_CP_LevelInfo.OnBtn_Start", "frames 200", "call SCENE_Loading.OnClk_Continue", "frames 100");

    static bool Until(Func<bool> done, int seconds)
    {
        // Checks done before each run of 15 frames, for at most seconds*4 runs; Until(c, 30)
        // allows 120 runs, or 1800 frames. The final done() call counts a condition that turns
        // true during the last run.
        for (int i = 0; i < seconds * 4 && !done(); i++) Engine.Run(15);
        return done();
    }

    /// <summary>
    /// The u check skips null or destroyed units before their dead flag is read.
    /// </summary>
    static int Alive(string group) => STG.self.unit_groups.First(g => g.name == group).units.Count(u => u && !u.dead);

    // The navmesh area under a map actor's cells (a gate: 1 shut, 0 open) and whether it shows.
    static int Area(string actor)
    {
        // Collects the world position of every named actor with this name, since a gate can cover
        // several cells.
        var cells = STG.self.map_deco.named_actors.Where(a => a.First == actor).Select(a => a.Second.transform.position).ToList();
        // A misspelled actor fails here, rather than as an exception from Max on an empty list.
        Assert.NotEmpty(cells);
        // Includes inactive modifiers and takes the highest area, so a gate reads as shut (1)
        // while any of its cells is still shut.
        return STG.self.navmesh.surface.GetComponentsInChildren<NavMeshModifier>(true).Where(m => cells.Contains(m.transform.position)).Max(m => m.area);
    }
    static bool Shown(string actor) => STG.self.map_deco.GetActor(actor).gameObject.activeSelf;
    static Vector2 Mark(string actor) => STG.self.map_deco.GetActor(actor).transform.position;

    // A building command placed on a spot: its spot chosen, then confirmed.
    static void Build(string cmd, Vector2 at)
    {
        STG.self.dic_cmd[cmd].OnPosSelected(at);
        STG.self.dic_cmd[cmd].OnPosSelected(at);
    }

    [Fact]
    public void First_tutorial_level_played_to_its_end_is_saved_as_done()
    {
        NewGameAndTutorialPrompt("OnClk_Btn1");
        var cp = GlobalObject.self.cur_compaign;
        // The new game opens the campaign menu on TUT with HARDCORE at difficulty 0, with only the
        // first of its four levels open.
        Assert.Equal(new object[] { "CPMENU", "TUT", "HARDCORE", 0 }, new object[] { SceneManager.GetActiveScene().name, cp.cp_logic.sd_chapter.name, cp.heroData.sd_hero.name, cp.diff_ind });
        Assert.Equal(new[] { LevelDataState.NORMAL, LevelDataState.LOCKED, LevelDataState.LOCKED, LevelDataState.LOCKED }, cp.cp_logic.levels.Select(l => l.state));
        StartFirstLevel();
        var ld = Assert.IsType<LevelData_Tutorial_First>(STG.level_data);
        Assert.Equal(GameState.START, STG.self.game_state);
        // Faster, as the game's QuickTest_TIME_SCALE does.
        Time.timeScale = STG.game_time_scale = 4f;
        Vector2 P(string name) => ld.GetPosByName(name).Value;

        // Each step as a player takes it: orders by tapping the map (past the gate the step opened),
        // skills cast on a spot.
        Vector2 view = Camera.main.transform.position;
        // The camera position is recorded before the first tap, so the wait below can check that
        // the cutscene hands the view back.
        STG.self.OnTap(P("MOVE_TO"));
        Assert.True(Until(() => Area("GATE1") == 0, 30));
        // The step's cutscene looks at BATTLE_1, then the camera goes back where it was (on START).
        Assert.True(Until(() => Vector2.Distance(Camera.main.transform.position, view) < 0.01f, 2));
        STG.self.OnTap(P("BATTLE_1"));
        Assert.True(Until(() => Alive("GROUP1") == 0, 30));
        Assert.Contains("Text kill enemy", Program.Screen_());
        STG.self.OnTap(P("RES_1"));
        // Node 0 completes once the army reaches RES_1, and only after that does GATE2 open.
        Assert.True(Until(() => ld.nodes[0].completed, 60));
        Assert.True(Until(() => Area("GATE2") == 0, 30));
        // The pod is picked before the tap so that its death can be awaited; the second tap on
        // DROP1 sends the army back once the pod is dead.
        var pod = STG.self.unit_manager.all.Keys.First(u => u.sd.name == "DROP_NO_RW");
        STG.self.OnTap(P("DROP1"));
        Assert.True(Until(() => pod.dead, 60));
        STG.self.OnTap(P("DROP1"));
        // Waits until the command holds more than three units and GATE3 is open.
        Assert.True(Until(() => STG.self.command.units.Count > 3 && Area("GATE3") == 0, 30));
        STG.self.OnTap(P("HERO"));
        // Waits until the hero unit exists.
        Assert.True(Until(() => STG.self.hero_unit, 60));
        var grenade = STG.self.dic_cmd["S_HARDCORE_GRENADE_A"];
        STG.self.OnTap(P("HERO_SKILL"));
        // Waits until the grenade is shown and the hero is within its cast range of BATTLE_3, so
        // that the cast below lands in range.
        Assert.True(Until(() => grenade.is_show && Vector2.Distance(STG.self.hero_unit.transform.position, P("BATTLE_3")) < grenade.cast_range.value, 30));
        grenade.OnPosSelected(P("BATTLE_3"));
        Assert.True(Until(() => Area("GATE4") == 0, 30));
        STG.self.OnTap(P("BATTLE_3"));
        Assert.True(Until(() => Alive("GROUP2") == 0, 60));
        var heal = STG.self.dic_cmd["S_HARDCORE_HEAL"];
        Assert.True(Until(() => Area("GATE5") == 0, 30));
        STG.self.OnTap(P("HEAL"));
        Assert.True(Until(() => heal.is_show, 30));
        Assert.Contains("Text heal", Program.Screen_());
        heal.OnPosSelected(P("HEAL"));
        Assert.True(Until(() => Area("GATE6") == 0, 30));
        STG.self.OnTap(P("BOSS"));
        // With 120 seconds, the wait allows up to 7200 frames for the boss fight.
        Assert.True(Until(() => cp.state == STG_CP_STATE.LEVEL_WIN, 120));

        Play("frames 60", "call UI_STG_GAMEEND.Btn_Continue", "frames 300");
        Assert.Equal("CPMENU", SceneManager.GetActiveScene().name);
        Play("call UI_CP_LEVEL_RESULT.OnClk_Continue");
        // The first level is stored as COMPLETED_TUT and the second is unlocked.
        Assert.Equal(new[] { LevelDataState.COMPLETED_TUT, LevelDataState.NORMAL }, cp.cp_logic.levels.Take(2).Select(l => l.state));
        // A plain text match, so it relies on the file being written without spaces around the
        // colon.
        Assert.Contains("\"tut_completed_levels\":1", File.ReadAllText(Path.Combine(data_dir, "SAVE_MAIN.txt")));
    }

    [Fact]
    public void First_tutorial_level_keeps_its_gates_shut_until_their_step_opens_them()
    {
        NewGameAndTutorialPrompt("OnClk_Btn1");
        StartFirstLevel();
        var ld = STG.level_data;
        var gates = new[] { "GATE1", "GATE2", "GATE3", "GATE4", "GATE5", "GATE6" };
        // At the start all six gates are shut and the hero's skill mark is hidden.
        Assert.All(gates, g => Assert.Equal(1, Area(g)));
        Assert.False(Shown("MARK_HERO_SKILL"));

        Time.timeScale = STG.game_time_scale = 4f;
        STG.self.OnTap(ld.GetPosByName("MOVE_TO").Value);
        Assert.True(Until(() => Area("GATE1") == 0, 30));
        // Moving opens GATE1 only.
        Assert.All(gates.Skip(1), g => Assert.Equal(1, Area(g)));
        // The hero's grenade step looks at BATTLE_3 and marks it: where GROUP2 stands.
        var group2 = STG.self.unit_groups.First(g => g.name == "GROUP2").units;
        Assert.All(group2, u => Assert.InRange(Vector2.Distance(u.transform.position, ld.GetPosByName("BATTLE_3").Value), 0, 2));
        // The cast to Vector2 drops the mark's z, so it can be compared with the named position.
        Assert.Equal(ld.GetPosByName("BATTLE_3").Value, (Vector2)STG.self.map_deco.named_actors.First(a => a.First == "MARK_HERO_SKILL").Second.transform.position);
    }

    [Fact]
    public void Skipping_a_tutorial_level_then_the_tutorial_leads_to_the_first_chapter()
    {
        NewGameAndTutorialPrompt("OnClk_Btn1");
        StartFirstLevel();
        // Pause, skip the tutorial level and confirm: the level counts as done and the second one
        // opens.
        Play("call STGUI.OnBtnClick_Pause", "call UI_CP_POP_PAUSE_MENU.OnCli_Skip_TUT", "call UIPOPUP_General.OnClk_Btn1", "frames 30");
        Assert.Equal("CPMENU", SceneManager.GetActiveScene().name);
        Assert.Equal(1, GlobalObject.self.main.tut_completed_levels);
        Assert.Equal(LevelDataState.NORMAL, CPMENU.cpscript.cp_logic.levels[1].state);

        // Skipping the whole tutorial from the campaign menu's pause ends the campaign, shows the
        // completion popup and saves 2 as done.
        Play("call CPMENU.OnBtn_Pause", "call UI_CP_POP_PAUSE_MENU.OnCli_Skip_Campaign", "call UIPOPUP_General.OnClk_Btn1", "frames 30");
        Assert.Null(GlobalObject.self.cur_compaign);
        Assert.Contains("Text tutorial complete", Program.Screen_());
        Assert.Contains("\"tut_completed_levels\":2", File.ReadAllText(Path.Combine(data_dir, "SAVE_MAIN.txt")));
        // Confirming the popup opens the first real chapter, BARREN.
        Play("call UIPOPUP_General.OnClk_Btn1", "frames 200");
        Assert.Equal("CPMENU", SceneManager.GetActiveScene().name);
        Assert.Equal("BARREN", CPMENU.cpscript.cp_logic.sd_chapter.name);
    }

    [Fact]
    public void A_tutorial_level_is_left_by_quitting_to_the_menu_as_giving_up_is_hidden()
    {
        NewGameAndTutorialPrompt("OnClk_Btn1");
        StartFirstLevel();
        Play("call STGUI.OnBtnClick_Pause");
        // The give-up button is inactive in a tutorial, so calling its handler throws an error
        // that names it.
        Assert.Contains("btn_give_cp is inactive", Assert.ThrowsAny<Exception>(() => Play("call UI_CP_POP_PAUSE_MENU.OnClk_GiveUpCP")).Message);
        Play("call UI_CP_POP_PAUSE_MENU.OnBtn_QuitToMain", "call UIPOPUP_General.OnClk_Btn1", "frames 10");
        Assert.Equal("MAIN", SceneManager.GetActiveScene().name);
        // Back at the menu, New shows the tutorial prompt again.
        Play("call UI_MAIN_Menu.OnBtn_New");
        Assert.Contains("Title start tutorial", Program.Screen_());
    }

    [Fact]
    public void Skipping_at_the_first_prompt_starts_the_first_chapter()
    {
        // Btn2 skips the tutorial and goes straight to BARREN, with both of its counted levels
        // marked done.
        NewGameAndTutorialPrompt("OnClk_Btn2");
        Assert.Equal("CPMENU", SceneManager.GetActiveScene().name);
        Assert.Equal("BARREN", CPMENU.cpscript.cp_logic.sd_chapter.name);
        Assert.Equal(2, GlobalObject.self.main.tut_completed_levels);
    }

    [Fact]
    public void Hook_tutorial_level_played_to_its_end_through_the_heros_commands()
    {
        StartMain(GameStartConfig.StartMode.NEW2); // the tutorial's first two levels done
        // Picks Tutorial in the chapter list and confirms, then waits 125 frames before entering
        // its third level.
        Play("call UI_MAIN_Menu.OnBtn_New", "click Tutorial", "click btn_confirm", "frames 125");
        EnterLevel(3);
        var ld = Assert.IsType<LevelData_Tutorial_Hook>(STG.level_data);
        Time.timeScale = STG.game_time_scale = 4f;
        var cmds = STG.self.dic_cmd;
        bool Prompt(string text) => Program.Screen_().Contains(text);

        STG.self.OnTap(ld.GetPosByName("END_OF_ROAD").Value);
        Assert.True(Until(() => cmds["S_HARDCORE_RETURN"].is_show, 30));
        // Recalls the hero to the base position, which brings up the fire-building command.
        cmds["S_HARDCORE_RETURN"].OnPosSelected(STG.self.player_base_pos);
        Assert.True(Until(() => cmds["B_HARDCORE_FIRE"].is_show, 30));
        Build("B_HARDCORE_FIRE", Mark("MARK_1"));
        Build("B_HARDCORE_FIRE", Mark("MARK_2"));
        Assert.True(Until(() => cmds["B_HARDCORE_TECH"].is_show, 200)); // the wave held off
        Build("B_HARDCORE_TECH", Mark("MARK_TECH"));
        Assert.True(Until(() => Prompt("Text train troop Ultimate 0/3"), 30));
        // Finds a buildable grid slot near the base and converts it back to world space; Value
        // throws if no slot is found.
        Build("B_HARDCORE_POP", STG.toWP(ConstData.GetNearbyBuildableSlot(2, STG.toGrid(STG.self.player_base_pos)).Value)); // room for the third
        for (int i = 0; i < 3; i++)
        {
            // Before each of the three training orders, waits for the command to report OK instead
            // of ordering all three back to back.
            Assert.True(Until(() => cmds["T_HARDCORE_ULTIMATE"].IsCMDUsable(true) == EqCmd.CMDUsableResult.OK, 60));
            cmds["T_HARDCORE_ULTIMATE"].OnPosSelected(STG.self.player_base_pos);
        }
        Assert.True(Until(() => Prompt("Text kill target"), 200)); // the last wave held off, the wall open
        // The target node's pos is a grid position, so it is converted with toWP before the tap.
        STG.self.OnTap(STG.toWP(ld.target_nodes[0].pos));
        Assert.True(Until(() => GlobalObject.self.cur_compaign.state == STG_CP_STATE.LEVEL_WIN, 120));

        RunUntil(() => STG.self.ui.game_end.gameObject.activeInHierarchy, 300);
        Play("call UI_STG_GAMEEND.Btn_Continue", "frames 300", "call UI_CP_LEVEL_RESULT.OnClk_Continue");
        // The hook level brings the completed count to 3.
        Assert.Equal(3, GlobalObject.self.main.tut_completed_levels);
    }

    [Fact]
    public void Tutorial_chosen_again_after_its_first_level_and_a_restart_starts_at_the_second_whose_boxes_make_its_side_mission()
    {
        NewGameAndTutorialPrompt("OnClk_Btn1");
        StartFirstLevel();
        // Skips the first level so that only it is saved as done before the restart.
        Play("call STGUI.OnBtnClick_Pause", "call UI_CP_POP_PAUSE_MENU.OnCli_Skip_TUT", "call UIPOPUP_General.OnClk_Btn1", "frames 30");
        Assert.Equal(1, GlobalObject.self.main.tut_completed_levels);

        Restart();
        // LOAD mode reads that save back after the restart.
        StartMain(GameStartConfig.StartMode.LOAD);
        Play("call UI_MAIN_Menu.OnBtn_New");
        Assert.Contains("txt_chapter: Tutorial", Program.Screen_());
        // The chapter panel shows the tutorial as unfinished.
        Assert.Contains("txt_complete: Text chapter unfinish", Program.Screen_());
        Play("click Tutorial", "click btn_confirm", "frames 125");
        // The tutorial resumes with the first level done and the second level open.
        Assert.Equal(new[] { LevelDataState.COMPLETED_TUT, LevelDataState.NORMAL, LevelDataState.LOCKED, LevelDataState.LOCKED }, CPMENU.cpscript.cp_logic.levels.Select(l => l.state));
        EnterLevel(2);
        Assert.IsType<LevelData_Tutorial_Second>(STG.level_data);

        // Played up to its box zone (home by the recall, three bunkers on their marks), where its side
        // mission takes the four boxes.
        var ld = STG.level_data;
        Time.timeScale = STG.game_time_scale = 4f;
        var cmds = STG.self.dic_cmd;
        STG.self.OnTap(ld.GetPosByName("END_OF_ROAD").Value);
        Assert.True(Until(() => cmds["S_HARDCORE_RETURN"].is_show, 30));
        cmds["S_HARDCORE_RETURN"].OnPosSelected(STG.self.player_base_pos);
        Assert.True(Until(() => cmds["B_HARDCORE_BUNKER"].is_show, 30));
        foreach (var mark in new[] { "MARK_1", "MARK_2", "MARK_3" })
        {
            Build("B_HARDCORE_BUNKER", Mark(mark));
            // Waits until the tile under each mark holds a building before placing the next
            // bunker.
            Assert.True(Until(() => STG.self.map_manager.dic_tiles[STG.toGrid(Mark(mark))].bd, 60));
        }
        var boxes = STG.self.unit_manager.all.Keys.Where(u => u.sd.name.StartsWith("BOX")).ToList();
        // The side mission's count assumes exactly four BOX units in the level.
        Assert.Equal(4, boxes.Count);
        // The army breaks them one tap at a time; a box broken within the first one's hint counts too.
        STG.self.OnTap(boxes[0].transform.position);
        Assert.True(Until(() => boxes[0].dead, 60));
        // The second box is killed directly through OnDam, not by the army, while the first box's
        // hint is still to come.
        boxes[1].OnDam(100000, false, null, null);
        Assert.True(Until(() => Program.Screen_().Contains("Dialogue box hint"), 10));
        // Lets the hint play out before checking that both boxes were counted.
        Engine.Run(60);
        Assert.Contains("Dialogue box collect (2/4)", Program.Screen_());
        // Pairs the third box with "3/4" and the fourth with "Complete", which the last collect
        // line shows in place of a count.
        foreach (var (box, count) in boxes.Skip(2).Zip(new[] { "3/4", "Complete" }))
        {
            STG.self.OnTap(box.transform.position);
            Assert.True(Until(() => Program.Screen_().Contains("Dialogue box collect (" + count + ")"), 60));
        }
    }
}
