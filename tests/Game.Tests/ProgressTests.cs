/*
 * These tests check lasting progress on a fresh save: achievements, hero level and experience,
 * techs, and command upgrades. Most tests begin with NewGameInFirstChapter, which plays from save
 * select to a new BARREN campaign and returns its CPScript. They then set campaign state directly
 * and read the effect on screen through Program.Screen_, in GlobalObject's data, or in
 * SAVE_MAIN.txt through SaveMain. ChooseTechReward opens the tech offer, confirms one tech and
 * returns the offer's screen text. The last test instead starts a level from QuickTestData.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Job: achievements, hero levels, techs and command upgrades.
public class ProgressTests : GameTest
{
    // A new game (GooglePlay) and a first campaign: the menu's New, the tutorial skipped, BARREN.
    static CPScript NewGameInFirstChapter()
    {
        // The channel is set before CONFIG_SEL loads. The played steps then create the save, hide
        // the notice, pass the cover, choose New, take the popup's second button, and wait 150
        // frames for CPMENU.
        Program.Channel = "GooglePlay";
        SceneManager.LoadScene("CONFIG_SEL");
        Engine.Step();
        Play("click 新档：全新", "call UI_ConfigSel_NewGame.OnBtn_StartGame", "call UIPOPUP_General.Hide", "call UI_MAIN_COVER.OnClk_Start",
            "call UI_MAIN_Menu.OnBtn_New", "call UIPOPUP_General.OnClk_Btn2", "frames 150");
        Assert.Equal("BARREN", CPMENU.cpscript.cp_logic.sd_chapter.name);
        return CPMENU.cpscript;
    }

    /// <summary>
    /// Reads the file again on each access, so an assert sees what was written last.
    /// </summary>
    string SaveMain => File.ReadAllText(Path.Combine(data_dir, "SAVE_MAIN.txt"));

    [Fact]
    public void Campaign_won_completes_its_achievement_which_is_saved_and_shown_in_the_medals()
    {
        var cp = NewGameInFirstChapter();
        // The debug console's "complete the campaign now" (UIPOPUP_Debug).
        cp.state = STG_CP_STATE.CP_WIN;
        // Runs the completion with the state already CP_WIN. The 90 frames let the achievement
        // notice reach the screen.
        CPMENU.self.DoCompleteCP();
        Play("frames 90");
        Assert.Contains("txt_name: Barren clearedText ach complete", Program.Screen_());
        Play("call UI_CP_Complete.OnClk_Confirm");
        Assert.Equal("MAIN", SceneManager.GetActiveScene().name);
        // Checked after Confirm has returned to MAIN. The JSON is matched as text, newlines
        // included.
        Assert.Contains("\"ACH_HARDCORE_CP_BARREN\":{\n\"sd_name\":\"ACH_HARDCORE_CP_BARREN\",\n\"completed\":\"TRUE\"", SaveMain);

        // The hero's medals: a new campaign's hero choice, the hero's intro page, a medal pressed.
        Play("call UI_MAIN_Menu.OnBtn_New", "click Barren", "click btn_confirm", "call UI_Hero_Btn_BIG.Btn_Click", "click tab_intro");
        // Exactly these two medals are expected, in this order.
        Assert.Equal(new[] { "ACH_HARDCORE_CP_BARREN", "ACH_HARDCORE_LEVEL_3" }, UnityEngine.Object.FindObjectsOfType<HERO_MEDAL_BTN>().Select(m => m.sd_ach.name));
        // A drag with the right button on a medal is ended at once, as a release and no click.
        var right = new UnityEngine.EventSystems.PointerEventData(null) { button = UnityEngine.EventSystems.PointerEventData.InputButton.Right };
        var medal = UnityEngine.Object.FindObjectsOfType<HERO_MEDAL_BTN>().First();
        // A right-button down, begin-drag and drag on the first medal shows no progress text; only
        // OnClick opens the medal's details.
        medal.OnPointerDown(right);
        medal.OnBeginDrag(right);
        medal.OnDrag(right);
        Assert.DoesNotContain("txt_progress", Program.Screen_());
        Play("call HERO_MEDAL_BTN.OnClick");
        // The progress reads 1/1 once the one chapter is cleared.
        Assert.Contains("txt_name: Barren cleared\ntext txt_des: Complete the Barren chapter.\ntext txt_progress: 1/1", Program.Screen_());
    }

    [Fact]
    public void Hero_levels_from_a_level_result_stop_at_5_while_unpaid()
    {
        var cp = NewGameInFirstChapter();
        // A level won with a high score, as the stage leaves it (LevelWin saves the campaign).
        var level = cp.cp_logic.levels[0];
        // The level is started before the kills and the win are set, so the result counts for it.
        // 5000 kills give the experience checked below.
        cp.cp_logic.OnLevelStart(level);
        level.unit_killed = 5000;
        cp.state = STG_CP_STATE.LEVEL_WIN;
        GlobalObject.self.Save_CP();
        level.OnLevelEndBtn_Continue();
        Play("frames 200");
        var hero = GlobalObject.self.AcquireData_Hero("HARDCORE");
        // The unpaid game holds the hero at level 5 with 600 exp, and the level-5 achievement
        // completes.
        Assert.Equal(5, hero.hero_level);
        Assert.Equal(600f, hero.hero_exp);
        Assert.Contains("txt_level: Text level5", Program.Screen_());
        Assert.True(GlobalObject.self.AcquireData_ACH("ACH_HARDCORE_LEVEL_5").completed);
        // The save holds level 5 and 600 exp once the result screen's Continue is pressed.
        Play("call UI_CP_LEVEL_RESULT.OnClk_Continue");
        Assert.Contains("\"hero_level\":5,\n\"hero_exp\":600", SaveMain);

        // Bought, the same hero goes on past 5.
        GlobalObject.self.main.game_purchased = true;
        // With game_purchased set, a single point of exp lifts the held hero to level 6.
        hero.AddExp(1);
        Assert.Equal(6, hero.hero_level);
    }

    /// <summary>
    /// Looks up a tech's static data by its name in SDBase's table.
    /// </summary>
    static SD_Tech Tech(string name) => SDBase<SD_Tech>.dic[name];

    // A tech reward as a won level gives it (CPScript.RedeamRewardWithUI): three offered, one chosen.
    static string ChooseTechReward(CPScript cp, string tech)
    {
        // The offer's screen text is captured before a tech is selected. OnTechSel and Confirm,
        // followed by 120 frames, then apply the choice.
        cp.RedeamRewardWithUI(new Item(Item.ResType.HERO_TECH));
        var offered = Program.Screen_();
        UnityEngine.Object.FindObjectOfType<POP_TECH_SEL>().OnTechSel(Tech(tech));
        Play("call POP_TECH_SEL.OnBtn_Confirm", "frames 120");
        return offered;
    }

    [Fact]
    public void Techs_of_another_hero_or_in_conflict_are_refused_and_a_chosen_one_changes_the_commands()
    {
        var cp = NewGameInFirstChapter();
        var offered = ChooseTechReward(cp, "TECH_HARDCORE_BUNKER");
        // Three btn_sel lines mean three techs are offered, and none of them is the other hero's
        // shield tech.
        Assert.Equal(3, offered.Split('\n').Count(l => l.StartsWith("button btn_sel")));
        Assert.DoesNotContain("Heavier shields", offered);
        // CheckTech refuses a tech of another hero, and a tech already held, as BUNKER now is.
        Assert.Equal(TECH_CHECK_RESULT.HERO_NOT_MATCH, cp.CheckTech(Tech("TECH_PHALANX_SHIELD")));
        Assert.Equal(TECH_CHECK_RESULT.TECH_REPEAT, cp.CheckTech(Tech("TECH_HARDCORE_BUNKER")));

        // A tech that changes a command, and one more of its kind (the same unique_id).
        cp.AcquireReward(new Item(Item.ResType.FIXED_HERO_TECH) { sd_tech = Tech("TECH_HARDCORE_FIRE") });
        // The FIRE tech swaps the unit under the minibot's command key for T_HARDCORE_FIRE_SPRAY.
        // A second copy of it gives UNIQUE_CONFLICT.
        Assert.Equal("T_HARDCORE_FIRE_SPRAY", cp.heroData.dic_cmd["T_HARDCORE_MINIBOT"].sd.name);
        Assert.Equal(TECH_CHECK_RESULT.UNIQUE_CONFLICT, cp.CheckTech(Tech("TECH_HARDCORE_FIRE")));
        // The tech is also recorded in the hero's saved data.
        Assert.Contains("TECH_HARDCORE_FIRE", GlobalObject.self.AcquireData_Hero("HARDCORE").obtained_techs);
        Play("call CPMENU.OnBtn_Pause", "click btn_tech");
        // The pause menu's tech page holds one button for each held tech and no other; buttons
        // with null data are empty slots and are left out.
        Assert.Equal(cp.hero_techs.Select(t => t.sd).OrderBy(t => t.name), UnityEngine.Object.FindObjectsOfType<UI_TECH_BTN>().Where(b => b.data != null).Select(b => b.data).OrderBy(t => t.name));

        // Removing FIRE brings the minibot back under its own key.
        cp.RemoveTech(cp.hero_techs.First(t => t.sd.name == "TECH_HARDCORE_FIRE"));
        Assert.Equal("T_HARDCORE_MINIBOT", cp.heroData.dic_cmd["T_HARDCORE_MINIBOT"].sd.name);
    }

    [Fact]
    public void A_command_upgrade_from_a_tech_applies_to_the_units_trained_in_the_next_stage()
    {
        var cp = NewGameInFirstChapter();
        ChooseTechReward(cp, "TECH_HARDCORE_MINIBOT");
        // The level is started from the map. The loop then waits, 30 frames at a time and at most
        // 20 times, for START.
        Play("click LEVEL_ICON(Clone)", "call UI_CP_LevelInfo.OnBtn_Start", "frames 200", "call SCENE_Loading.OnClk_Continue");
        for (int i = 0; i < 20 && (!STG.self || STG.self.game_state != GameState.START); i++) Play("frames 30");
        var cmd = STG.self.dic_cmd["T_HARDCORE_MINIBOT"];
        // The chosen tech shows as exactly one upgrade on the command, already active when the
        // stage starts.
        Assert.True(cmd.upgrades.Single().active);
        // Placed at the base, the command trains a minibot within 420 frames whose attack is 0.2,
        // compared to 3 decimals.
        cmd.OnPosSelected(STG.self.player_base_pos);
        Play("frames 420");
        var unit = STG.self.command.units.Single(u => u.sd.name == "T_HARDCORE_MINIBOT");
        Assert.Equal(0.2f, unit.unit_data.atk.value, 3);
    }

    [Fact]
    public void A_command_to_research_is_unusable_until_its_paid_upgrade_is_done()
    {
        // No new game here: a PHALANX level is started in LEVEL mode from the test config.
        GlobalObject.self.StartWithConfig(GameStartConfig.GetTestConfig());
        var d = new QuickTestData();
        d.Init();
        d.mode = GameTestMode.LEVEL;
        d.hero_name = "PHALANX";
        d.level_name = "BUG_ASSAULT";
        d.map_name = "STANDARD_1";
        d.DoTest();
        for (int i = 0; i < 900 && (!STG.self || STG.self.game_state != GameState.START); i++) Engine.Step();
        var cmd = STG.self.dic_cmd["T_PHALANX_LANCER"];
        // The lancer command is unusable at start because its research is not done.
        Assert.NotEqual(EqCmd.CMDUsableResult.OK, cmd.IsCMDUsable(true));

        STG.self.metal = 50;
        // With 50 metal the upgrade does not start at all.
        Assert.False(cmd.CheckAndStartUpgrade());
        Assert.False(cmd.upgrader.IsStarted() || cmd.upgrader.state == Upgrader.State.UPGRADING);
        STG.self.metal = 150;
        // With 150 metal the call still returns false, but it starts the research and takes 100,
        // leaving 50.
        Assert.False(cmd.CheckAndStartUpgrade());
        Assert.Equal(50, STG.self.metal, 1);
        // 1260 frames are enough for the research to finish, after which the same call returns
        // true.
        Engine.Run(60 * 21);
        Assert.True(cmd.upgrader.IsDone());
        Assert.True(cmd.CheckAndStartUpgrade());
    }
}
