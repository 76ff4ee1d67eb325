/*
 * Opens the options window from the main menu's pause window and checks that changes apply at
 * once, are written to SAVE_SETTING.txt when the window closes, and are applied again after
 * Restart. Other tests cover hotkey rebinding, including the swap when the chosen key is already
 * bound, and switching language, which refreshes localized texts and the font. SettingFile reads
 * the file on each access, so every assertion sees the latest write.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Job: the options window (volumes, resolution, frame rate, layouts, language), hotkeys, languages.
public class SettingsTests : GameTest
{
    // The main menu, Escape for its pause window, then its Option button.
    void OpenOptions()
    {
        SceneManager.LoadScene("MAIN");
        Engine.Step();
        Program.Command("key Escape");
        Program.Command("call UI_MAIN_PAUSE.OnBtn_Option");
    }

    string SettingFile => File.ReadAllText(Path.Combine(data_dir, "SAVE_SETTING.txt"));

    [Fact]
    public void Settings_changed_in_the_window_are_saved_on_close_and_applied_by_the_next_start()
    {
        OpenOptions();
        Program.Command("set music_volume 0.3");
        Program.Command("set ui_scale 0.5");
        Program.Command("click fps_30");
        Program.Command("click resolution_60");
        Program.Command("click tab_battle");
        Program.Command("click layout_2");
        Program.Command("click hide_hp_bar_when_full");
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Contains("toggle(on) layout_2", Program.Screen_());
        Assert.DoesNotContain("resolution_60", Program.Screen_()); // the general tab is hidden
        Program.Command("click tab_general");
        Assert.Contains("toggle(on) resolution_60", Program.Screen_());
        Assert.DoesNotContain("toggle(on) resolution_100", Program.Screen_());
        // Escape closes the window, which writes the settings file checked next.
        Program.Command("key Escape");
        Assert.Contains("\"target_frame_rate\":30", SettingFile);

        Restart();
        // The frame rate is cleared so that 30 after the next start can only come from the saved
        // file.
        Application.targetFrameRate = -1;
        SceneManager.LoadScene("MAIN");
        Engine.Step();
        var s = GlobalObject.self.settings;
        // The expected ui_scale is 0.75, not the 0.5 passed to set, and resolution 60 is stored as
        // 0.6.
        Assert.Equal(new object[] { 0.3f, 0.75f, 0.6f, 2, false }, new object[] { s.music_volume, s.ui_scale, s.resolution_percent, s.layout_selected, s.hide_hp_bar_when_full });
        Assert.Equal(30, Application.targetFrameRate);
    }

    [Fact]
    public void A_rebound_hotkey_is_saved_and_used_and_taking_a_bound_key_swaps_the_two()
    {
        OpenOptions();
        int troop = 0;
        // Counts CMD_TROOP triggers so that the new key can be shown to fire it.
        InputEventManager.BindClickEvent(SaveData_Key.HotKeys.CMD_TROOP, () => troop++);
        Program.Command("click tab_hotkey");
        Program.Command("click Q");
        Program.Command("key T");
        // The binding is written at once, without closing the window.
        Assert.Contains("\"CMD_TROOP\":\"T\"", SettingFile);
        Program.Command("key Q");
        Program.Command("key T");
        // Q no longer fires the command and T fires it once, so the count is 1.
        Assert.Equal(1, troop);

        Program.Command("click T");
        // W is held by CMD_BUILD, so taking it gives CMD_TROOP W and hands T to CMD_BUILD.
        Program.Command("key W");
        var keys = GlobalObject.self.settings.hotkey_setting.keys;
        Assert.Equal((KeyCode.W, KeyCode.T), (keys[SaveData_Key.HotKeys.CMD_TROOP], keys[SaveData_Key.HotKeys.CMD_BUILD]));
        Assert.Contains("input T input", Program.Screen_());
    }

    [Fact]
    public void A_language_chosen_refreshes_the_shown_texts_and_is_saved()
    {
        OpenOptions();
        var known = new GameObject("known").AddComponent<TextMeshProUGUI>();
        known.gameObject.AddComponent<LocalizedTxt>().key = "btn_confirm";
        var missing = new GameObject("missing").AddComponent<TextMeshProUGUI>();
        missing.gameObject.AddComponent<LocalizedTxt>().key = "no_such_key";
        // known starts as "old" so a changed text proves the refresh; missing uses a key with no
        // entry.
        known.text = "old";
        Program.Command("click tab_language");
        Program.Command("click language_zh_CN");
        Assert.Equal(LocalizedLanguage.zh_CN, GlobalLocalization.self.cur_language);
        Assert.Equal("确认", known.text);
        // A missing key is shown as miss_ followed by the table and the key.
        Assert.Equal("miss_UI/no_such_key", missing.text);
        Assert.Equal("zh_CN", LocalizationSetting.instance.slicker_sdf.sourceFontFile.name);
        Program.Command("key Escape");
        Assert.Contains("\"language\":\"zh_CN\"", SettingFile);
    }
}
