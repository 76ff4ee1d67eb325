/*
 * Exercises the map editor scene and the seeded map generator. The tests build a map with the
 * editor's tools, save it and reload it by name, launch a test run in STG, and check that a
 * generated map depends only on its seed. OpenEditor loads MAPED and steps one frame so that
 * MapEd.self is set. ClickAt moves the pointer, presses the left mouse button and steps, so the
 * selected tool acts at that point. WatchPrepared has to be called before the stage starts
 * loading, because it subscribes to the level-prepared event; the action it returns then steps up
 * to 300 frames and checks that STG came up with a player base.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Job: the map editor (MAPED) and the map generator.
public class MapEditorTests : GameTest
{
    static MapEd OpenEditor()
    {
        SceneManager.LoadScene("MAPED");
        // One frame is enough for the scene's objects to start and for MapEd.self to be set.
        Engine.Step();
        return MapEd.self;
    }

    // The current tool acts where the pointer is, as a click there.
    static void ClickAt(float x, float y)
    {
        Engine.MoveMouse(new Vector2(x, y));
        Engine.PressKey(KeyCode.Mouse0);
        Engine.Step();
    }

    // Call before the stage loads; the returned action runs until its level is prepared.
    static System.Action WatchPrepared()
    {
        bool prepared = false;
        // Subscribing before the load means the event cannot fire before the handler exists;
        // otherwise the returned action would wait all 300 frames and fail.
        SingletonCMN<GlobalEvent>.self.EVNET_LEVEL_PREPARED += () => prepared = true;
        return () =>
        {
            // The loop stops as soon as the flag is set; 300 frames is only the upper limit.
            for (int i = 0; i < 300 && !prepared; i++) Engine.Step();
            Assert.True(prepared);
            Assert.Equal("STG", SceneManager.GetActiveScene().name);
            Assert.NotNull(STG.level_data.player_base);
        };
    }

    [Fact]
    public void Map_made_with_the_tools_is_saved_listed_and_loaded_back_the_same()
    {
        var ed = OpenEditor();
        Assert.Equal(85, ed.cur_mapDesign.map_size_x);
        // The starting tool paints terrain, so this click adds the map's one tile.
        ClickAt(1000, 600);                                            // terrain
        // CLK_DATA and CLK_UNIT switch the editor panel before the matching tool is picked by
        // type. Each click adds one item, so the reloaded map must hold exactly one tile, point,
        // unit and group.
        ed.ui.CLK_DATA(); ed.SelectTool(ed.tools.OfType<TOOL_DataPoint>().First()); ClickAt(900, 500);
        ed.ui.CLK_UNIT(); ed.SelectTool(ed.tools.OfType<TOOL_Unit>().First()); ClickAt(1100, 500);
        ed.SelectTool(ed.tools.OfType<TOOL_UnitGroup>().First()); ClickAt(1100, 700);
        // A map that was never saved asks for a name, and the typed name may include a folder.
        ed.Save();                                                     // new: asks for a name
        Program.Command("type input_file_name sub/my_map");
        Program.Command("call ISLED_FILE_POP.OnClk_Pov");
        // The saved text is kept so it can be compared with the reloaded file after the restart.
        string saved = ed.cur_fileObject.data;
        Assert.Equal("sub/my_map", ed.cur_file_name);

        // Restart clears the state held in memory, so the file list below comes from disk.
        Restart();
        ed = OpenEditor();
        var files = ed.GetFileList();
        Assert.Contains("sub/my_map", files);
        Assert.Contains("TUT_1", files);              // the shipped maps too
        // The map is listed under its folder path, not under its bare name.
        Assert.DoesNotContain("my_map", files);
        ed.Load();
        // The first item is the folder; once the folder is open, index 0 is the way up, so the map
        // is at index 1.
        Program.Command("call MapEd_FileItem.OnClick");                // the folder
        Program.Command("call MapEd_FileItem[1].OnClick");             // the map (after "up")
        Program.Command("call ISLED_FILE_POP.OnClk_Pov");
        Assert.Equal("sub/my_map", ed.cur_file_name);
        Assert.Equal(MapEd.FILE_STATUS.LOADED, ed.file_state);
        Assert.Equal((1, 1, 1, 1), (ed.cur_mapDesign.tiles.Count, ed.cur_mapDesign.points.Count, ed.cur_mapDesign.units.Count, ed.cur_mapDesign.groups.Count));
        Assert.Equal(saved, ed.cur_fileObject.data);
        // MapManager finds the same map by its bare name, without the folder.
        Assert.Equal("my_map", SingletonCMN<MapManager>.self.GetMapByName("my_map").name);
    }

    [Fact]
    public void Test_button_plays_the_opened_map_in_STG()
    {
        var ed = OpenEditor();
        ed.Load();
        Program.Command("type input_file_name BARREN_ASSAULT_A");
        Program.Command("call ISLED_FILE_POP.OnClk_Pov");
        Assert.Equal("ASSAULT", ed.cur_mapDesign.map_type);
        // The test button asks through a popup, so WatchPrepared is hooked before Btn1 starts the
        // load.
        ed.OnBtn_TestStandard();
        var run_to_prepared = WatchPrepared();
        Program.Command("call UIPOPUP_General.OnClk_Btn1");
        run_to_prepared();
        Assert.Equal("BARREN_ASSAULT_A", STG.level_data.map_name);
        Assert.Equal(MapFlipStrategy.NONE, STG.level_data.map_flip);
    }

    [Fact]
    public void Random_level_map_is_the_same_for_its_seed_and_a_stage_is_prepared_on_it()
    {
        SingletonCMN<GlobalObject>.self.StartWithConfig(GameStartConfig.GetTestConfig());
        // Gen builds level data for ASSAULT_RD without loading a scene, passing the seed as the
        // map name.
        LevelData Gen(string seed)
        {
            var cig = new LevelConfigeration { sd_level = SD_Level.dic["ASSAULT_RD"], map_name = seed, map_flip = MapFlipStrategy.NONE, stage = SD_Stage.dic["BARREN"] };
            var ld = cig.sd_level.GenLevelDataObj();
            ld.Create(cig);
            return ld;
        }
        var a = Gen("1234");
        // The Save_V2 text is the map's fingerprint: the same seed must give identical text, and
        // another seed different text.
        string map = a.map_design.Save_V2();
        Assert.True(a.map_design.points.Count >= 14 && a.map_design.tiles.Count > 100);
        Assert.Equal(map, Gen("1234").map_design.Save_V2());
        Assert.NotEqual(map, Gen("99").map_design.Save_V2());

        // STG needs a current campaign, so a test campaign is set and linked to the level data
        // before the scene loads.
        var cp = new CPScript();
        cp.InitAsTest();
        SingletonCMN<GlobalObject>.self.cur_compaign = cp;
        STG.level_data = a;
        a.cpscript = cp;
        var run_to_prepared = WatchPrepared();
        SceneManager.LoadScene("STG");
        run_to_prepared();
        // STG kept the given level data instead of building its own.
        Assert.Same(a, STG.level_data);
    }

    [Fact]
    public void Generator_button_fills_the_editor_with_the_seeded_map()
    {
        var ed = OpenEditor();
        // A MapGen on an empty design with seed 0 must give the same text as the editor's map, so
        // this button generates an assault map on seed 0.
        Program.Command("click 使用种子生成");
        var gen = new MapGen { design = new MapDesign() };
        gen.GenMap_Assault(0);
        Assert.Equal(gen.design.Save_V2(), ed.cur_mapDesign.Save_V2());
        // The editor holds one data object per map point.
        Assert.Equal(ed.cur_mapDesign.points.Count, ed.datas.Count);
        Assert.True(ed.cur_mapDesign.tiles.Count > 100);
    }
}
