using System;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;
using Xunit;

// Job: the start (player/): the release path in the channel's install folder, the editor's runs in
// their own; typed lines reach only what a person can.
public class PlayerTests : GameTest
{
    // The program started with these arguments (as typed after `dotnet run --project player --`).
    void Start(params string[] args) => Assert.Equal(0, Program.Start(args.Concat(new[] { "--data", data_dir }).ToArray()));

    static string Refused(string line) => Assert.ThrowsAny<Exception>(() => Program.Command(line)).Message;

    [Fact]
    public void Scenes_started_alone_and_the_developer_screen_keep_their_saves_out_of_the_install()
    {
        Start("--scene", "MAIN"); // no save: MAIN runs the code's own test setup, purchased on
        var saved = (DynOb)DynObParser.ParseValueString(File.ReadAllText(Path.Combine(data_dir, "editor", "SAVE_MAIN.txt")));
        Assert.True(saved.GetKey_Obj("main").GetKey_Bool("game_purchased", false));

        Restart();
        Start("--dev", "--channel", "GooglePlay");
        Assert.Contains("读档", Program.Screen_());

        Restart();
        Start("--channel", "GooglePlay"); // the release start: no save in its install, so the privacy policy first
        Play("call UIPOPUP_General.OnClk_Btn1");
        Assert.Equal("MAIN", SceneManager.GetActiveScene().name);
        Assert.False(GlobalObject.self.main.game_purchased);
        Assert.True(File.Exists(Path.Combine(data_dir, "GooglePlay", "SAVE_MAIN.txt")));
    }

    [Fact]
    public void The_release_start_covers_the_developer_buttons_and_a_popup_what_lies_under_it()
    {
        Start("--channel", "GooglePlay"); // loading and black over the screen, the privacy policy above
        Assert.Contains("新档：全新 is covered by", Refused("click 新档：全新"));
        Assert.Contains("no active", Refused("click toggle_debug"));
        Assert.Contains("no active", Refused("call UI_ConfigSel_NewGame.OnBtn_StartGame"));
        Play("call UIPOPUP_General.OnClk_Btn1");
        Assert.False(GlobalObject.self.allow_debug);

        Assert.Contains("back_drop is covered by pop_general", Refused("click back_drop")); // the cloud save notice
        Play("call UIPOPUP_General.Hide", "call UI_MAIN_COVER.OnClk_Start");
        Assert.True(MAINMENU.self.p_menu.gameObject.activeInHierarchy);
    }

    [Fact]
    public void A_handler_is_refused_while_its_button_is_hidden_or_not_interactable()
    {
        ServicesTests.Fresh();
        Start("--channel", "IOS_CN");
        Play("click Toggle", "click AgreeButton", "frames 3");
        Assert.Contains("btn1 is inactive", Refused("call UIPOPUP_General.OnClk_Btn1")); // the notice has no buttons
        Play("call UIPOPUP_General.Hide");
        Assert.Contains("back_drop is inactive, covered or not interactable", Refused("call UI_MAIN_COVER.OnClk_Start")); // real name unverified
        Assert.False(MAINMENU.self.p_menu.gameObject.activeInHierarchy);
        ServicesTests.Fresh();
    }

    [Fact]
    public void The_release_start_refuses_the_hidden_debug_openers_and_the_save_stays_unpaid()
    {
        Start("--channel", "GooglePlay");
        Play("call UIPOPUP_General.OnClk_Btn1", "call UIPOPUP_General.Hide", "call UI_MAIN_COVER.OnClk_Start", "frames 30", "call UI_MAIN_Menu.OnBtn_Pause");
        Assert.Contains("btn_debug is inactive", Refused("call UI_MAIN_PAUSE.OnBtn_Debug"));
        Play("call UI_MAIN_PAUSE.Hide", "call UI_MAIN_Menu.OnBtn_New", "call UIPOPUP_General.OnClk_Btn2", "frames 150", "call CPMENU.OnBtn_Pause");
        Assert.Contains("btn_debug is inactive", Refused("call UI_CP_POP_PAUSE.OnBtn_Debug"));
        Assert.Contains("no active UIDebugBtnSIMPLE", Refused("call UIDebugBtnSIMPLE@购买游戏.OnClk"));
        Assert.Contains("\"game_purchased\":\"FALSE\"", File.ReadAllText(Path.Combine(data_dir, "GooglePlay", "SAVE_MAIN.txt")));
    }
}
