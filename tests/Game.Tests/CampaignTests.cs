/*
 * Drives whole campaigns end to end through the game's own scenes. StartCampaign builds a HARDCORE
 * campaign on a chosen chapter, clears levels in code and opens its map. EnterLevel, from the base
 * class, walks a level's icon, LOADING and STG, and BackToMap presses the end screen's Continue.
 * Each test then plays the map's result popups through clicked buttons and timed frame runs,
 * checking campaign state, rewards, hero experience, chapter flags and the SAVE_CP.txt file on
 * disk.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Job: the campaign map, a level through LOADING and STG, its result and rewards, the campaign's end.
public class CampaignTests : GameTest
{
    /// <summary>
    /// Read anew on each use rather than kept, so after a Restart or a campaign's end it shows the
    /// engine's new campaign or null, as the failure and tutorial tests assert.
    /// </summary>
    static CPScript Cp => GlobalObject.self.cur_compaign;

    // A campaign of HARDCORE started as MAIN starts one, with `completed` levels already cleared, then
    // its map; by default on the code's test config with a new save (tutorial done for a chapter).
    internal static void StartCampaign(int completed = 0, string chapter = "BARREN", GameStartConfig? cfg = null)
    {
        var test = GameStartConfig.GetTestConfig();
        // NEW1 is chosen only for the tutorial chapter and NEW2 for every other.
        test.mode = chapter == "TUT" ? GameStartConfig.StartMode.NEW1 : GameStartConfig.StartMode.NEW2;
        GlobalObject.self.StartWithConfig(cfg ?? test);
        // For TUT only, the main save's tutorial counter is set to the cleared count, so a later
        // tutorial win counts up from it: 3 cleared plus one won gives the 4 the last test
        // asserts.
        if (chapter == "TUT") GlobalObject.self.main.tut_completed_levels = completed;
        var cp = new CPScript();
        cp.Init(SDBase<SD_Hero>.dic["HARDCORE"], SDBase<SD_Chapter>.dic[chapter], 0);
        // Starts from level_completed rather than zero, so only the missing clears are made; each
        // clear takes GetNextLevel, so completed 4 leaves level 5 next, which the chapter-end test
        // enters.
        for (int i = cp.cp_logic.level_completed; i < completed; i++) cp.CompleteLevel(cp.cp_logic.GetNextLevel());
        // Set as current before Save_CP and Continue, neither of which takes the campaign as an
        // argument.
        GlobalObject.self.cur_compaign = cp;
        GlobalObject.self.Save_CP();
        cp.Continue();
        // Five frames let the map come up before a test clicks a level icon.
        Engine.Run(5);
    }

    // The end screen's Continue, back to the map.
    static void BackToMap()
    {
        Program.Command("call UI_STG_GAMEEND.Btn_Continue");
        // Ten frames at most for the map's CPMENU singleton to exist again.
        RunUntil(() => CPMENU.self != null, 10);
    }

    [Fact]
    public void Level_won_shows_the_result_gives_its_rewards_one_at_a_time_and_the_campaign_goes_on_after_a_restart()
    {
        StartCampaign();
        EnterLevel(1);
        var level = STG.level_data;
        Assert.Equal("BARREN_ASSAULT_1", level.sd_level.name);
        // The 30 lost here gives the GHP reward room to show its cap: 1470 plus 100 would be 1570,
        // yet the assert below expects 1500.
        STG.self.SubGHP(30);
        // Two reward nodes taken in the stage, as Node_Reward hands them over.
        foreach (var t in new[] { Item.ResType.GHP, Item.ResType.RD_CMD_ITEM })
        {
            var it = new Item(t);
            // Fixes the reward's amount; for GHP the popup later shows +100.
            it.SetAsDefaultNumber();
            level.final_level_rewards.Add(it);
        }
        // The win is called directly rather than played out.
        level.LevelWin();
        BackToMap();

        Assert.Equal(STG_CP_STATE.LEVEL_WIN, Cp.state);
        // Back on the map the state is LEVEL_WIN but no reward is paid yet, so GHP still stands at
        // 1470.
        Assert.Equal(1470, Cp.ghp_cur);
        // 185 frames for the result screen, by which time the level's score has become hero
        // experience through ScoreToExp, compared below to three decimal places.
        Engine.Run(185);
        var hero = GlobalObject.self.AcquireData_Hero("HARDCORE");
        Assert.Equal(ConstData.ScoreToExp(Cp.cp_logic.cur_level.total_score), hero.hero_exp, 3);
        // btn_next leaves the result for the first reward popup, whose text carries the amount.
        Program.Command("click btn_next");
        Engine.Run(65);
        Assert.Contains("txt_value_add: +100", Program.Screen_());
        Program.Command("click btn_confirm"); // POP_REWARD_GHP
        Engine.Run(15);
        Assert.Equal(1500, Cp.ghp_cur); // AddGHP stops at ghp_max
        Program.Command("click btn_confirm"); // POP_REWARD_SINGLE: a command item
        Engine.Run(60);
        Assert.Single(Cp.heroData.eq_item);
        Program.Command("click btn_sel#2"); // POP_TECH_SEL: the level's own reward
        Program.Command("click btn_confirm");
        Engine.Run(60);
        // The chosen tech's name is kept to compare against the reloaded campaign.
        var tech = Assert.Single(Cp.hero_techs).sd.name;

        Assert.Equal(STG_CP_STATE.NORMAL, Cp.state);
        // Only the first three levels are checked: the won one completed, the next opened, the one
        // after still locked.
        Assert.Equal(new[] { LevelDataState.COMPLETED, LevelDataState.NORMAL, LevelDataState.LOCKED }, Cp.cp_logic.levels.Take(3).Select(l => l.state));

        // Restart clears the engine and singletons but keeps data_dir, so LOAD mode below reads
        // the save written by the run above.
        Restart();
        var cfg = GameStartConfig.GetTestConfig();
        cfg.mode = GameStartConfig.StartMode.LOAD;
        GlobalObject.self.StartWithConfig(cfg);
        // The map is loaded directly, skipping MAIN.
        SceneManager.LoadScene("CPMENU");
        Engine.Run(5);
        // One tuple so a failure shows levels cleared, GHP as a float and the tech name together.
        Assert.Equal((1, 1500f, tech), (Cp.cp_logic.level_completed, Cp.ghp_cur, Cp.hero_techs.Single().sd.name));
        Assert.Single(Cp.heroData.eq_item);
        // Uses the level captured before the restart, since the reloaded campaign holds new
        // objects.
        Assert.Equal(ConstData.ScoreToExp(level.total_score), GlobalObject.self.AcquireData_Hero("HARDCORE").hero_exp, 3);
        // Reaching level 2 shows the loaded campaign points past level 1.
        EnterLevel(2);
        Assert.Equal("BARREN_DEFENSE_1", STG.level_data.sd_level.name);
    }

    [Fact]
    public void Defense_level_holds_its_defense_point_and_its_win_is_saved_with_its_reward()
    {
        StartCampaign(1);
        EnterLevel(2);
        var level = (LevelData_StandardDefense)STG.level_data;
        Assert.Equal("BARREN_DEFENSE_1", level.sd_level.name);
        // After 60 frames the single defense node's core unit must belong to the player.
        Engine.Run(60);
        Assert.Equal(Fraction.PLAYER, Assert.Single(level.def_nodes).core_unit.fraction); // a held deposit
        level.LevelWin();
        BackToMap();
        // Read from disk right after the return, before any reward is taken.
        Assert.Contains("\"state\":\"LEVEL_WIN\"", File.ReadAllText(Path.Combine(data_dir, "SAVE_CP.txt")));
        Engine.Run(185);
        Assert.Equal(ConstData.ScoreToExp(level.total_score), GlobalObject.self.AcquireData_Hero("HARDCORE").hero_exp, 3);
        Program.Command("click btn_next");
        Engine.Run(65);
        // Here the tech choice is the first popup, since no reward nodes were added in the stage.
        Program.Command("click btn_sel#1"); // POP_TECH_SEL: the level's reward
        Program.Command("click btn_confirm");
        Engine.Run(60);

        Assert.Single(Cp.hero_techs);
        Assert.Equal(2, Cp.cp_logic.level_completed);
        Assert.Equal(STG_CP_STATE.NORMAL, Cp.state);
    }

    [Fact]
    public void Lost_level_fails_the_campaign_and_its_summary_returns_to_MAIN_without_the_campaign()
    {
        StartCampaign();
        EnterLevel(1);
        STG.level_data.LevelLose();
        BackToMap();
        // 90 frames for the campaign to move from the lost level to its failed summary.
        Engine.Run(90);

        Assert.Equal(STG_CP_STATE.CP_FAILED, Cp.state);
        Assert.Contains("txt_diff: Barren (Diff 0)", Program.Screen_());
        Program.Command("call UI_CP_Complete.OnClk_Confirm");
        // One step is enough for MAIN to become the active scene; the campaign and its save are
        // then gone and the chapter stays not completed.
        Engine.Step();
        Assert.Equal("MAIN", SceneManager.GetActiveScene().name);
        Assert.Null(Cp);
        Assert.False(File.Exists(Path.Combine(data_dir, "SAVE_CP.txt")));
        Assert.False(GlobalObject.self.AcquireData_CHAPTER("BARREN").completed);
    }

    [Fact]
    public void Last_level_won_completes_the_chapter_and_opens_the_next()
    {
        // Four cleared, so level 5 is the chapter's last.
        StartCampaign(4);
        Assert.False(GlobalObject.self.AcquireData_CHAPTER("BARREN_PHALANX").unlocked);
        EnterLevel(5);
        Assert.Equal("BUG_BRAIN_1", STG.level_data.sd_level.name);
        STG.level_data.LevelWin();
        BackToMap();
        Engine.Run(185);
        Program.Command("click btn_next"); // no rewards: the last level has none
        Engine.Run(90);

        // The chapter's end keeps the campaign until the summary's confirm, unlike the tutorial's
        // end below.
        Assert.Equal(STG_CP_STATE.CP_WIN, Cp.state);
        Assert.Equal(5, Cp.cp_logic.level_completed);
        Assert.True(GlobalObject.self.AcquireData_CHAPTER("BARREN").completed);
        Assert.True(GlobalObject.self.AcquireData_CHAPTER("BARREN_PHALANX").unlocked);
        Program.Command("call UI_CP_Complete.OnClk_Confirm");
        Engine.Step();
        Assert.Equal("MAIN", SceneManager.GetActiveScene().name);
        Assert.False(File.Exists(Path.Combine(data_dir, "SAVE_CP.txt")));
    }

    [Fact]
    public void Last_tutorial_level_won_ends_the_tutorial_and_offers_chapter_one()
    {
        MAINMENU.visit_main_for_first_time = false; // the tutorial was started from the menu
        StartCampaign(3, "TUT");
        EnterLevel(4);
        Assert.Equal("TUT_THIRD", STG.level_data.sd_level.name);
        STG.level_data.LevelWin();
        BackToMap();
        Engine.Run(185);
        Program.Command("click btn_next");
        Engine.Run(30);

        // The tutorial's end drops the campaign before any confirm.
        Assert.Null(Cp);
        Assert.Equal(4, GlobalObject.self.main.tut_completed_levels);
        Assert.True(GlobalObject.self.AcquireData_CHAPTER("TUT").completed);
        Assert.Contains("text_content: Text tutorial complete", Program.Screen_());
        Program.Command("call UIPOPUP_General.OnClk_Btn1"); // "Btn start chapter one"
        Assert.Equal("MAIN", SceneManager.GetActiveScene().name);
        // Up to 130 frames for MAIN to open chapter one's map without further input.
        RunUntil(() => CPMENU.self != null, 130); // MAIN goes straight on to chapter one
        Assert.Equal("BARREN", Cp.cp_logic.sd_chapter.name);
    }
}
