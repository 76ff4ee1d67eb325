/*
 * Drives the main menu through typed commands to start a new campaign, and checks the campaign
 * scene, the save file and the refusals met along the way. Each test starts MAIN in a
 * GameStartConfig mode (NEW1, NEW2, NEW3 or LOAD). It then issues Program.Command lines that click
 * buttons or call handlers by name, and asserts on Program.Screen_ text, live objects or the
 * message of a refused command. WaitForCampaign is the shared closing step: it runs the menu's
 * fade frames and then requires CPMENU with one level icon per campaign level. A refused command
 * shows up as a thrown exception whose message gives the reason, such as not interactable or
 * inactive.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Job: the main menu and a new campaign (MAIN: cover, menu, chapter, difficulty, hero -> CPMENU).
public class MainMenuTests : GameTest
{
    // The menu's fade, then the campaign scene.
    static void WaitForCampaign()
    {
        // 125 frames cover the fade and the scene load; with fewer, the active scene would still
        // be MAIN when it is checked.
        Engine.Run(125);
        Assert.Equal("CPMENU", SceneManager.GetActiveScene().name);
        var cp = GlobalObject.self.cur_compaign;
        // One icon per level of the current campaign's logic shows that the chapter map was built
        // from the campaign just created.
        Assert.Equal(cp.cp_logic.levels.Count, CPMENU.self.level_selector_chapter.chapter_renderer.level_icons.Count);
    }

    [Fact]
    public void New_campaign_from_chapter_difficulty_and_hero_opens_the_chapter_map_and_is_saved()
    {
        StartMain(GameStartConfig.StartMode.NEW2);
        Program.Command("call UI_MAIN_Menu.OnBtn_New");
        Program.Command("click Barren");
        // diff_1 refuses the click, so the difficulty stays at its default; the tuple check below
        // reads that as 0.
        Assert.Contains("not interactable", Assert.ThrowsAny<Exception>(() => Program.Command("click diff_1")).Message);
        Program.Command("click btn_confirm");
        // A handler called by name still goes through its button's state, so the confirm fails
        // until a hero button has been clicked.
        Assert.Contains("is inactive", Assert.ThrowsAny<Exception>(() => Program.Command("call UI_HERO_COMPLEX.OnBtn_Confirm")).Message); // no hero chosen
        Program.Command("call UI_Hero_Btn_BIG.Btn_Click");
        Program.Command("call UI_HERO_COMPLEX.OnBtn_Confirm");
        WaitForCampaign();

        var cp = GlobalObject.self.cur_compaign;
        // The chapter, the hero picked by the single Btn_Click and the untouched difficulty index
        // must all be in the live campaign.
        Assert.Equal(("BARREN", "HARDCORE", 0), (cp.cp_logic.sd_chapter.name, cp.heroData.sd_hero.name, cp.diff_ind));
        // Reading the raw save text shows the chapter was written to disk, not only held in
        // memory.
        Assert.Contains("\"sd_chapter\":\"BARREN\"", File.ReadAllText(Path.Combine(data_dir, "SAVE_CP.txt")));
    }

    [Fact]
    public void First_new_campaign_offers_the_tutorial_and_a_skipped_one_continues_after_a_restart()
    {
        StartMain(GameStartConfig.StartMode.NEW1);
        Program.Command("call UI_MAIN_Menu.OnBtn_New");
        // With NEW1 the new-campaign button shows a tutorial prompt instead of the chapter list.
        Assert.Contains("text_header: Title start tutorial", Program.Screen_());
        // Btn2 goes straight into a BARREN campaign, without the chapter or hero screens.
        Program.Command("call UIPOPUP_General.OnClk_Btn2");
        WaitForCampaign();
        Assert.Equal("BARREN", GlobalObject.self.cur_compaign.cp_logic.sd_chapter.name);

        Restart();
        // After the restart, LOAD reads the campaign back from the data folder; the menu then
        // shows 0 levels done on Barren at difficulty 0.
        StartMain(GameStartConfig.StartMode.LOAD);
        var screen = Program.Screen_();
        Assert.Contains("txt_progress: Level progress：0", screen);
        Assert.Contains("txt_chapter: Barren\nDiff 0", screen);
        Program.Command("call UI_MAIN_Menu.OnBtn_Continue");
        WaitForCampaign();
        Assert.Equal("BARREN", GlobalObject.self.cur_compaign.cp_logic.sd_chapter.name);
    }

    [Fact]
    public void Menu_buttons_open_the_hero_list_to_browse_and_the_command_list()
    {
        StartMain(GameStartConfig.StartMode.NEW2);
        Program.Command("click btn_heroes");
        var list = UnityEngine.Object.FindObjectOfType<UI_MAIN_HeroList>();
        var heroes = list.GetComponentsInChildren<UI_Hero_Btn_BIG>();
        // Hidden heroes get no button, so the count is only the heroes whose hide flag is false.
        Assert.Equal(SDBase<SD_Hero>.dic.Values.Count(h => !h.hide), heroes.Length);
        heroes.First(h => h.sdf.name == "HARDCORE").Btn_Click();
        Assert.True(list.hero_complex.hero_info.gameObject.activeInHierarchy);
        Assert.False(list.hero_complex.btn_confirm_wide.activeSelf); // browsing: nothing to confirm
        Program.Command("click btn_close");
        // 20 frames let the close finish before the list's own active flag is read.
        Engine.Run(20);
        Assert.False(list.gameObject.activeSelf);

        Program.Command("click btn_cmds");
        Program.Command("click Minibot");
        Assert.Contains("txt_cmd_name: Minibot", Program.Screen_());
    }

    [Fact]
    public void Unpaid_game_refuses_chapters_past_the_first_and_heroes_but_HARDCORE()
    {
        StartMain(GameStartConfig.StartMode.NEW3); // every chapter and hero opened, not purchased
        Assert.True(UI_Manager.self.pop_buy_formal_edition.gameObject.activeSelf); // BARREN done: the buy prompt
        var new_cp = MAINMENU.self.p_new_cp;
        // Play runs its commands in order: close the buy prompt, open the new-campaign panel, pick
        // Barren.
        Play("call UI_POP_BUY_FORMAL_EDITION.Hide", "call UI_MAIN_Menu.OnBtn_New", "click Barren");
        foreach (var chapter in new[] { "Barren (Phalanx)", "Lava", "Machine", "All random" })
        {
            Play("click " + chapter);
            Assert.Contains("text_content: Hint req purchase game", Program.Screen_());
            // Each locked chapter shows the purchase hint and leaves the selection on BARREN.
            Assert.Equal("BARREN", new_cp.panel_chapter_sel.selected_chapter.name);
            Play("call UIPOPUP_General.Hide");
        }

        // Calling OnChapterSelected directly, bypassing the chapter buttons, still opens the buy
        // prompt, selects nothing and keeps the hero panel hidden.
        new_cp.OnChapterSelected(SDBase<SD_Chapter>.dic["BARREN_PHALANX"], 0);
        Assert.True(UI_Manager.self.pop_buy_formal_edition.gameObject.activeSelf);
        Assert.Null(new_cp.chapter_selected);
        Assert.False(new_cp.panel_hero_sel.gameObject.activeSelf);

        Play("call UI_POP_BUY_FORMAL_EDITION.Hide", "click btn_confirm");
        var heroes = UnityEngine.Object.FindObjectsOfType<UI_Hero_Btn_BIG>();
        heroes.First(h => h.sdf.name == "PHALANX").Btn_Click();
        // PHALANX opens its own locked popup and leaves no faction chosen; HARDCORE is then
        // accepted.
        Assert.True(UI_Manager.self.GetWindow<UI_POP_HERO_LOCKED>("POP_HERO_LOCKED_PHALANX").gameObject.activeSelf);
        Assert.Null(new_cp.fraction_selected);
        heroes.First(h => h.sdf.name == "HARDCORE").Btn_Click();
        Assert.Equal("HARDCORE", new_cp.fraction_selected.name);
    }
}
