/*
 * Checks two text paths of the data layer: settings written by SaveOb, parsed back through DynOb
 * and loaded into a new object, plus a table cell, and the CSV parser's per-line callback. The
 * round trip runs under the invariant culture, which an empty name gives, and under German, so a
 * number written or read by the thread's culture with a decimal comma would show as a failed read.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
    [Theory]
    [InlineData("")]
    [InlineData("de-DE")] // a decimal comma
    public void Settings_save_as_text_and_table_numbers_read_back_the_same(string culture)
    {
        var was = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo(culture);
        // The culture is restored in finally so a failing assert does not leave German formatting
        // for the later tests of the run.
        try { Settings_round_trip(); } finally { CultureInfo.CurrentCulture = was; }
    }

    static void Settings_round_trip()
    {
        var s = new SaveData_Setting();
        // Fractional values such as 0.25 and 1.25 are the ones a decimal comma would alter.
        s.music_volume = 0.25f;
        s.sfx_volume = 0.5f;
        s.ui_scale = 1.25f;
        s.target_frame_rate = 30f;
        s.stg_cmd_interaction_reverse = false;
        s.hide_hp_bar_when_full = false;
        s.language = LocalizedLanguage.fr;
        s.layout_selected = 2;
        s.hotkey_setting.SetKey(SaveData_Key.HotKeys.CAM_HERO, KeyCode.H);
        string text = s.SaveOb().ToString();

        var back = new SaveData_Setting();
        // The parsed text is cast to DynOb, the type LoadOb takes.
        back.LoadOb((DynOb)DynOb.Parse(text));
        Assert.Equal(0.25f, back.music_volume);
        Assert.Equal(0.5f, back.sfx_volume);
        Assert.Equal(1.25f, back.ui_scale);
        Assert.Equal(30f, back.target_frame_rate);
        Assert.False(back.stg_cmd_interaction_reverse);
        Assert.False(back.hide_hp_bar_when_full);
        Assert.Equal(LocalizedLanguage.fr, back.language);
        Assert.Equal(2, back.layout_selected);
        Assert.Equal(KeyCode.H, back.hotkey_setting.keys[SaveData_Key.HotKeys.CAM_HERO]);

        // A table cell as the data files write it (cmd.txt).
        var po = new ParsableObject();
        // bd_time=1.5 must read as 1.5 under German culture as well.
        po.Parse("P(bd_time=1.5)");
        Assert.Equal(1.5f, po.GetAsFloat("bd_time"));
    }

    [Fact]
    public void Csv_parser_skips_comments_and_empty_first_cells_and_keeps_quoted_text()
    {
        var rows = new List<(string[] cells, int line, bool comment)>();
        var p = new CSV_Parser();
        p.Callback_Line += (cells, line, comment) => rows.Add((cells, line, comment));
        // Five records: a commented header, a quoted cell holding a comma and a newline, a row
        // with an empty first cell, a row with # inside a cell, and a last line with no line end.
        p.ParseFile("#name,value\r\na,\"x,y\ny\"\r\n,skipped\nb,1#c\nlast,2");

        // Four callbacks for five records: the row with an empty first cell is dropped.
        Assert.Equal(4, rows.Count);
        Assert.True(rows[0].comment);
        Assert.Equal(new[] { "name", "value" }, rows[0].cells);
        Assert.Equal(new[] { "a", "x,y\ny" }, rows[1].cells);
        Assert.False(rows[1].comment);
        // Records count from zero and the quoted newline adds none: header 0, quoted row 1,
        // dropped row 2, so the b row is 3; its comment flag is set while its cell keeps 1#c
        // whole.
        Assert.Equal(3, rows[2].line);
        Assert.True(rows[2].comment);
        Assert.Equal(new[] { "b", "1#c" }, rows[2].cells);
        Assert.Equal(new[] { "last", "2" }, rows[3].cells);
    }
}
