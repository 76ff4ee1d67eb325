/*
 * Drives the start screen the way a player would, then checks the active scene, the save files in
 * data_dir and the data under GlobalObject.self. Launch sets Program.Channel and Program.Silent,
 * loads CONFIG_SEL and steps once, after which commands click buttons by their text or call
 * handlers by name. Tests that call Restart between launches check that a second start reads back
 * what the first one wrote to disk.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Job: new or loaded game from the start screen (CONFIG_SEL and its two panels).
public class StartScreenTests : GameTest
{
    /// <summary>
    /// Maps a save name to its file, so Save("SAVE_MAIN") is data_dir/SAVE_MAIN.txt; the tests
    /// write, read and delete-check these paths directly.
    /// </summary>
    string Save(string name) => Path.Combine(data_dir, name + ".txt");

    // The program started with the CONFIG_SEL scene's inspector set for this channel.
    void Launch(string channel, bool silent = false)
    {
        // Both values are set before LoadScene so the loaded scene starts with them, and the
        // single Step lets it build its screen before the first command.
        Program.Channel = channel;
        Program.Silent = silent;
        SceneManager.LoadScene("CONFIG_SEL");
        Engine.Step();
    }


    [Fact]
    public void New_game_chosen_on_the_screen_is_saved_and_loaded_by_the_next_start()
    {
        Launch("GooglePlay");
        // On a first start with no save, the screen has no 读档 button.
        Assert.DoesNotContain("读档", Program.Screen_());
        Assert.Contains("no active", Assert.ThrowsAny<Exception>(() => Program.Command("call UI_ConfigSel_NewGame.OnBtn_StartGame")).Message); // no mode chosen yet
        Program.Command("click 新档：通关");
        Program.Command("call UI_ConfigSel_NewGame.OnBtn_StartGame");
        Assert.Equal("MAIN", SceneManager.GetActiveScene().name);
        Assert.True(File.Exists(Save("SAVE_MAIN")));
        // Settings and main data are saved through separate calls, so the restart below checks
        // that each one survives on its own.
        GlobalObject.self.settings.music_volume = 0.25f;
        GlobalObject.self.Save_Setting();
        GlobalObject.self.main.list_cp_history.Add(new SaveData_CpHistory { chapter = "BARREN", hero = "HARDCORE", result = true, techs = { "TECH_HARDCORE_METAL" } });
        GlobalObject.self.Save_Main();

        // After Restart, the second Launch has only the files on disk to go by.
        Restart();
        Launch("GooglePlay");
        Assert.Equal(0.25f, GlobalObject.self.settings.music_volume);
        Program.Command("click 读档");
        Program.Command("call UI_ConfigSel_LoadGame.OnBtn_LoadGame");
        Assert.Equal("MAIN", SceneManager.GetActiveScene().name);
        var main = GlobalObject.self.main;
        // The 通关 data as read back: both heroes at level 5, BARREN_PHALANX unlocked and completed,
        // and no TEST chapter.
        Assert.Equal(new[] { 5, 5 }, new[] { "HARDCORE", "PHALANX" }.Select(h => main.dic_hero[h].hero_level));
        Assert.True(main.dic_chapter["BARREN_PHALANX"].unlocked && main.dic_chapter["BARREN_PHALANX"].completed);
        Assert.False(main.dic_chapter.ContainsKey("TEST"));
        var run = Assert.Single(main.list_cp_history);
        Assert.Equal(("BARREN", "HARDCORE", true, "TECH_HARDCORE_METAL"), (run.chapter, run.hero, run.result, Assert.Single(run.techs)));
    }

    [Fact]
    public void Broken_save_files_fall_back_to_fresh_data_and_the_load_rewrites_the_save()
    {
        // The two files are broken in different ways: one is truncated JSON and the other is not
        // JSON at all.
        File.WriteAllText(Save("SAVE_MAIN"), "{ \"main\": [broken");
        File.WriteAllText(Save("SAVE_SETTING"), "not a save");
        Launch("GooglePlay");
        Assert.Contains("SaveFile Error! Created a new data.", Program.Screen_());
        // Both fall back to defaults: music volume 1 and nothing purchased.
        Assert.Equal(1f, GlobalObject.self.settings.music_volume);
        Assert.False(GlobalObject.self.main.game_purchased);

        // The error popup is dismissed first so that the buttons beneath it can be clicked.
        Program.Command("call UIPOPUP_General.Hide");
        Program.Command("click 读档");
        Program.Command("call UI_ConfigSel_LoadGame.OnBtn_LoadGame");
        Assert.Equal("MAIN", SceneManager.GetActiveScene().name);
        var saved = (DynOb)DynObParser.ParseValueString(File.ReadAllText(Save("SAVE_MAIN")));
        // The default of true means this assert passes only when the rewritten file holds
        // game_purchased with the value false.
        Assert.False(saved.GetKey_Obj("main").GetKey_Bool("game_purchased", true));
    }

    [Fact]
    public void Silent_start_asks_for_the_privacy_policy_on_GooglePlay_and_quits_on_Steam()
    {
        Launch("GooglePlay", true);
        Assert.Contains("Title privacy policy", Program.Screen_());
        // Declining the policy requests a quit without writing a save.
        Program.Command("call UIPOPUP_General.OnClk_Btn2");
        Assert.True(Engine.QuitRequested);
        Assert.False(File.Exists(Save("SAVE_MAIN")));

        Restart();
        Launch("GooglePlay", true);
        // Accepting skips the menu and goes straight to MAIN with fresh data.
        Program.Command("call UIPOPUP_General.OnClk_Btn1");
        Assert.Equal("MAIN", SceneManager.GetActiveScene().name);
        Assert.False(GlobalObject.self.main.game_purchased);

        Restart();
        Launch("Steam", true);
        Assert.True(Engine.QuitRequested);
        // After the quit request on Steam, five more frames still leave the scene at CONFIG_SEL.
        Engine.Run(5);
        Assert.Equal("CONFIG_SEL", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Clear_save_button_removes_the_saves_and_shows_the_screen_without_load()
    {
        Launch("GooglePlay");
        Program.Command("click 新档：全新");
        Program.Command("call UI_ConfigSel_NewGame.OnBtn_StartGame");
        // An extra SAVE_CP file checks that the clear removes more than SAVE_MAIN.
        File.WriteAllText(Save("SAVE_CP"), "{}");

        Restart();
        Launch("GooglePlay");
        Program.Command("click 读档");
        Program.Command("call UI_ConfigSel_LoadGame.OnBtn_ClearSaveGame");
        Assert.False(File.Exists(Save("SAVE_MAIN")));
        Assert.False(File.Exists(Save("SAVE_CP")));
        Assert.Equal("CONFIG_SEL", SceneManager.GetActiveScene().name);
        // With the saves gone, the screen is rebuilt as it is on a first start.
        Assert.DoesNotContain("读档", Program.Screen_());
        Assert.Contains("新档：全新", Program.Screen_());
    }

    [Fact]
    public void Start_modes_load_without_a_save_as_a_new_game_and_new4_grants_everything()
    {
        var g = GlobalObject.self;
        // A channel config with no save file gives new-game data: HARDCORE only, TUT unlocked and
        // no tutorial levels done.
        g.StartWithConfig(GameStartConfig.GenWithChannel(TARGET_CHANNEL.GooglePlay));
        Assert.Equal(new[] { "HARDCORE" }, g.main.dic_hero.Keys);
        Assert.True(g.main.dic_chapter["TUT"].unlocked);
        Assert.False(g.main.game_purchased);
        Assert.Equal(0, g.main.tut_completed_levels);

        g.StartWithConfig(new GameStartConfig { mode = GameStartConfig.StartMode.NEW4 });
        Assert.All(g.main.dic_hero.Values, h => Assert.Equal(30, h.hero_level));
        // PHALANX owns every SD_Tech whose hero is PHALANX, in the same order as the dictionary.
        Assert.Equal(SDBase<SD_Tech>.dic.Values.Where(t => t.hero == "PHALANX").Select(t => t.name), g.main.dic_hero["PHALANX"].obtained_techs);
        // Every achievement is completed: the completed count equals the number of SD_Ach entries.
        Assert.Equal(SDBase<SD_Ach>.dic.Count, g.main.dic_ach.Values.Count(a => a.completed));
        Assert.Equal(2, g.main.dic_chapter["BARREN"].max_diff_completed);
    }
}
