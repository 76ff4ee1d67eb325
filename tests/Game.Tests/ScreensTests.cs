/*
 * Checks other screens, each loaded on its own scene: giving up from the campaign pause menu, the
 * hero info pages reached through the new-campaign flow, and the demo's network time check. Each
 * test loads its scene directly and steps one frame so its objects exist, then drives it with
 * commands and Screen_ text.
 */
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Job: the other screens (pause menus, hero info pages, help, demo expiry...).
public class ScreensTests : GameTest
{
    [Fact]
    public void Giving_up_from_the_campaign_pause_menu_ends_the_campaign_and_closes_the_pause()
    {
        SceneManager.LoadScene("CPMENU");
        Engine.Step();
        int failed = 0;
        // The count is hooked before giving up, so exactly one CP_FAIL event must reach it.
        GlobalEvent.self.CP_FAIL += cp => failed++;
        Program.Command("call CPMENU.OnBtn_Pause");
        var screen = Program.Screen_();
        Assert.Contains("button btn_skillitem", screen);  // off stage: items, not the minimap
        Assert.DoesNotContain("btn_minimap", screen);
        Assert.DoesNotContain("btn_restart", screen);
        Program.Command("call UI_CP_POP_PAUSE_MENU.OnClk_GiveUpCP");
        Assert.Contains("text_content: Hint give up cp", Program.Screen_());
        Program.Command("call UIPOPUP_General.OnClk_Btn1");
        // 20 frames let the give-up take effect and the pause popup close.
        Program.Command("frames 20");
        Assert.Equal(1, failed);
        Assert.False(UI_Manager.self.pop_up_pause_cp.gameObject.activeSelf);
    }

    [Fact]
    public void Hero_info_pages_show_the_chosen_heros_commands_intro_and_techs()
    {
        MAINMENU.visit_main_for_first_time = true; // a new session: the cover first
        SceneManager.LoadScene("MAIN");
        Engine.Step();
        Play("call UIPOPUP_General.Hide", "call UI_MAIN_COVER.OnClk_Start");
        Program.Command("call UI_MAIN_Menu.OnBtn_New");
        Program.Command("click Barren");
        Program.Command("click btn_confirm");
        Object.FindObjectsOfType<UI_Hero_Btn_BIG>().First(b => b.sdf.name == "PHALANX").Btn_Click();
        Assert.Contains("txt_name: Phalanx", Program.Screen_());

        Program.Command("click tab_cmd");
        var cmds = Object.FindObjectOfType<UI_HERO_INFO_CMD>().cmd_list.btns;
        var hero = SDBase<SD_Hero>.dic["PHALANX"];
        Assert.NotEmpty(cmds);
        // The expected button count is the number of commands in the hero's preset lists, skipping
        // any empty list name.
        Assert.Equal(new[] { hero.preset_skill, hero.preset_bd, hero.preset_troop }.Where(p => p != "").Sum(CountCmds), cmds.Count);
        Program.Command("click tab_intro");
        Assert.Contains("txt_title: Phalanx (1)", Program.Screen_());
        Program.Command("click btn_switch");
        Assert.Contains("txt_title: Phalanx (2)", Program.Screen_());
        Program.Command("click tab_tech");
        Assert.Contains("txt_obtained_num: 0/", Program.Screen_());
        Program.Command("click tab_tech"); // the open tab again closes the pages
        Assert.DoesNotContain("txt_obtained_num", Program.Screen_());
    }

    /// <summary>
    /// Expands a named command list into its commands with PutSDInto and counts them.
    /// </summary>
    static int CountCmds(string list)
    {
        var l = new System.Collections.Generic.List<SD_Cmd>();
        SDBase<SD_Cmd_List>.dic[list].PutSDInto(l);
        return l.Count;
    }

    [Fact]
    public void Demo_time_check_without_the_net_shows_its_error_and_stays()
    {
        SceneManager.LoadScene("TIME_CHECK");
        Engine.Step();
        var txt = Object.FindObjectOfType<SceneTimeCheck>().txt;
        Assert.Equal("加载中...", txt.text);
        // The check waits on a network answer rather than on frames, so it steps every 5 ms of
        // wall time for up to 10 seconds, until the text changes.
        for (var sw = Stopwatch.StartNew(); txt.text == "加载中..." && sw.ElapsedMilliseconds < 10000; System.Threading.Thread.Sleep(5)) Engine.Step();
        // Either of the two messages is accepted, and two more frames show the scene does not
        // leave TIME_CHECK.
        Assert.Contains(txt.text, new[] { "无法获得网络时间, 请检查网络", "本演示版已过期" });
        Engine.Run(2);
        Assert.Equal("TIME_CHECK", SceneManager.GetActiveScene().name);
    }
}
