/*
 * Runs a Unity map editor: it holds the current MapDesign, builds the tool list for the active
 * editing mode and sends mouse and key input to the selected tool. Tools call back into the public
 * methods here to paint terrain tiles and color masks and to place, link or remove actors, data
 * points, units and unit groups. Each placed object is both a record in cur_mapDesign and a child
 * GameObject of this component, and the parallel lists (actors, units, groups, datas) and
 * selected_obj track those GameObjects. Files go through MapDesignObject assets in the map
 * resources folder: Load rebuilds every GameObject from the stored design, and Save writes the
 * design back as version 2 data.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class MapEd : MonoBehaviour
{
    /// <summary>
    /// Path under a Resources folder, used with Resources.Load; FILE_PATH_LONG is the same folder
    /// as seen from the project root.
    /// </summary>
    public const string FILE_PATH_SHORT = "map/";
    public const string COLOR_PATH_SHORT = "color/";

    /// <summary>
    /// Save and GetFileList cut the leading "Assets" and append the rest to Application.dataPath,
    /// which already ends in the Assets folder.
    /// </summary>
    public const string FILE_PATH_LONG = "Assets/Maps/Resources/map/";
    public const string COLOR_PATH_LONG = "/Maps/Resources/color/";

    /// <summary>
    /// Set in Awake; tools and other code reach the editor through this one instance.
    /// </summary>
    public static MapEd self;

    [HideInInspector]
    public string cur_file_name;
    public MapDesignObject cur_fileObject;
    public MapDesign cur_mapDesign;

    public enum FILE_STATUS
    {
        LOADED,
        NEW
    }

    #region TERRAIN DATA

    /// <summary>
    /// Color mask texture being painted: one of the keys of cur_mapDesign.dic_color_terrain, chosen
    /// by SwitchColorLayer.
    /// </summary>
    public Texture2D cur_colorMask;

    #endregion

    #region PREFAB DATA

    public Dictionary<string, Texture2D> dic_actor_toolTex;

    public Dictionary<string, SD_UNIT> dic_unit_source;
    public Dictionary<string, Texture2D> dic_unit_toolTex;

    public Dictionary<string, Texture2D> dic_toolTex;

    #endregion PREFAB DATA

    #region OTHERS

    public enum ED_STATE
    {
        NONE = -1,
        TERRAIN = 0,
        DECO = 1,
        UNIT = 2,
        DATA = 3,
        COLOR = 4,
    }

    public ED_STATE ed_state;
    public FILE_STATUS file_state;

    #endregion OTHERS

    #region TOOL

    public ISLED_Tool cur_tool;
    public List<ISLED_Tool> tools = new List<ISLED_Tool>();

    /// <summary>
    /// Color mask pixels per map unit on each axis: an 85 by 85 map at accuracy 2 gets 170 by 170
    /// pixel masks.
    /// </summary>
    private int accuracy = 2;

    #endregion TOOL

    #region SELECTION

    /// <summary>
    /// Objects currently highlighted; SelectObj, ClearSelObj and the Remove methods keep it in step
    /// with each object's SetSelection flag.
    /// </summary>
    public List<ISLED_Obj> selected_obj = new List<ISLED_Obj>();

    #endregion SELECTION

    public List<ISLED_Obj_Actor> actors = new List<ISLED_Obj_Actor>();
    public List<ISLED_Obj_Unit> units = new List<ISLED_Obj_Unit>();
    public List<ISLED_Obj_UnitGroup> groups = new List<ISLED_Obj_UnitGroup>();
    public List<ISLED_Obj_Point> datas = new List<ISLED_Obj_Point>();

    public Dictionary<Inctor2, ISLED_Obj> deco_map = new Dictionary<Inctor2, ISLED_Obj>();

    public ISLED_ToolList tool_list;
    public TMPro.TMP_Dropdown cate_drop_down;

    public TerrainRender_NEW terrain_render;
    public SpriteRenderer sel_box;

    public IslandEdUI ui;

    public GameObject tp_obj_sel_box;

    public ISLED_FILE_POP pop_file;
    public Material mat_bd_lines;

    public AmplifyColorEffect amplify;

    public System.Action EVENT_NEW_DESIGN;

    /// <summary>
    /// Static lists are filled before the first SwitchState, because building the tools reads them.
    /// </summary>
    private void Awake()
    {
        self = this;

        GlobalTerrain.InitTextList();
        Actor.InitObjectList();
        AcquirePreviewTextures();

        // SwitchState returns early when the state is unchanged, so the state is set to NONE first
        // to make the TERRAIN switch actually build its tools.
        ed_state = ED_STATE.NONE;

        SwitchState(ED_STATE.TERRAIN);
        sel_box.gameObject.SetActive(false);

        // Starts with an empty design, so cur_mapDesign is never null once Awake has run.
        New();
    }

    public void AcquirePreviewTextures()
    {
        dic_toolTex = new Dictionary<string, Texture2D>();

        foreach (Actor act in Actor.dic_object.Values)
        {
        }
    }

    /// <summary>
    /// Last category index chosen in each editor state, so returning to a state can restore it.
    /// </summary>
    private Dictionary<ED_STATE, int> temp_state_cate = new Dictionary<ED_STATE, int>();

    private void Update()
    {
        #region INPUT TEST

        // Clicks over UI elements are ignored so buttons and dropdowns do not also paint or place
        // on the map.
        if (Input.GetMouseButtonDown(0) && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
        {
            if (cur_tool != null)
                cur_tool.OnClick();

            if (cur_tool != null)
                cur_tool.OnMouseDown();
        }

        if (Input.GetMouseButtonDown(2) && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
        {
            if (cur_tool != null)
                cur_tool.OnPickBtnDown();
        }

        // Release is passed on even over UI, so a drag that ends on a panel still finishes the
        // tool's stroke.
        if (Input.GetMouseButtonUp(0))
        {
            if (cur_tool != null)
                cur_tool.OnMouseUp();
        }

        if (cur_tool != null)
            cur_tool.OnUpdate();

        #endregion INPUT TEST

        #region KEY TEST
        // Walks the selection from the end because RemoveObject takes each object out of
        // selected_obj while the loop runs.
        if (Input.GetKeyUp(KeyCode.Delete))
        {
            for (int i = selected_obj.Count - 1; i >= 0; i--)
            {
                RemoveObject(selected_obj[i]);
            }

        }

        if (Input.GetKeyUp(KeyCode.P))
        {
            // Logs the terrain layers of the tile under the mouse.
            PrintTileData(ISLED_Tool.MouseINC());
        }
        #endregion KEY TEST
    }

    /// <summary>
    /// Returns 0 when no category was stored for the current state.
    /// </summary>
    public int GetTempCate()
    {
        if (temp_state_cate.ContainsKey(ed_state))
            return temp_state_cate[ed_state];

        return 0;
    }

    public void SetCurStateCate(int cate)
    {
        if (!temp_state_cate.ContainsKey(ed_state))
        {
            temp_state_cate.Add(ed_state, cate);
        }
        else
        {
            temp_state_cate[ed_state] = cate;
        }
    }

    /// <summary>
    /// Only a real change of state does anything: the selection is cleared, the tool list is
    /// rebuilt for the new mode, the first tool is selected and the list UI is drawn again.
    /// </summary>
    public void SwitchState(ED_STATE ed_state_)
    {
        if (ed_state == ed_state_)
            return;

        ed_state = ed_state_;
        ClearSelObj();
        tools.Clear();

        switch (ed_state)
        {
            case ED_STATE.TERRAIN:
                {
                    // Tools are first grouped by category and then flattened, so tools of one
                    // category sit next to each other in the list.
                    var tool_data = new Dictionary<string, List<ISLED_Tool>>();

                    foreach (TerrainOptionBase top in GlobalTerrain.dic_tex.Values)
                    {
                        var t = new TOOL_Terrain();
                        t.tex_op = top;
                        t.display_name = top.name;
                        t.cata = top.category;
                        t.tool_icon = top.tool_icon;

                        string key = top.category;
                        if (!tool_data.ContainsKey(key))
                            tool_data.Add(key, new List<ISLED_Tool>());

                        tool_data[key].Add(t);
                    }

                    foreach (var v in tool_data.Values)
                    {
                        foreach (var tt in v)
                        {
                            tools.Add(tt);
                        }
                    }

                    // Needs at least one terrain option, because tools[0] is read.
                    SelectTool(tools[0]);
                }
                break;
            case ED_STATE.DECO:
                {
                    // The select tool goes first, so it is the tool chosen when entering this
                    // mode.
                    var base_ = new TOOL_Actor_Select();
                    base_.tool_icon = ui.tex_selector;
                    base_.display_name = "Select";
                    base_.total_objs = actors;
                    tools.Add(base_);

                    var tool_data = new Dictionary<string, List<ISLED_Tool>>();
                    foreach (Actor t in Actor.dic_object.Values)
                    {
                        var tt = new TOOL_Actor();
                        tt.display_name = t.name;
                        tt.cata = t.category;
                        tt.actor = t;
                        tt.tool_icon = t.GetToolIcon();
                        // A preview texture is used only when the actor has a tool icon and a
                        // preview was stored under its name.
                        if (tt.tool_icon != null && dic_toolTex.ContainsKey(t.name))
                        {
                            tt.tool_tex = dic_toolTex[t.name];
                        }
                        string key = t.category;
                        if (!tool_data.ContainsKey(key))
                            tool_data.Add(key, new List<ISLED_Tool>());

                        tool_data[key].Add(tt);
                    }

                    foreach (var v in tool_data.Values)
                    {
                        foreach (var tt in v)
                        {
                            tools.Add(tt);
                        }
                    }

                    SelectTool(tools[0]);
                }
                break;
            case ED_STATE.UNIT:
                {
                    var uselect = new TOOL_UnitSelect();
                    uselect.display_name = "UnitSelect";
                    uselect.tool_icon = ui.tex_selector;
                    uselect.cata = "SELECTOR";

                    tools.Add(uselect);



                    var ugrp = new TOOL_UnitGroup();
                    ugrp.display_name = "GroupCreater";
                    ugrp.group_name = "GROUP";
                    ugrp.tool_icon = IconDic.self.Get("system", "NODE_POP_1");
                    ugrp.cata = "SELECTOR";

                    tools.Add(ugrp);

                    SingletonCMN<GlobalSD>.self.Touch();
                    foreach (SD_UNIT unit in SD_UNIT.dic.Values)
                    {
                        // Units with the default race are left out, as are units whose debug_type
                        // is empty, "OTHER" or "HERO".
                        if (unit.unit_race != default(UNIT_RACE))
                        {
                            if (unit.debug_type == "" || unit.debug_type == ("OTHER") || unit.debug_type == ("HERO"))
                            {
                                continue;
                            }

                            var tool = new TOOL_Unit();
                            tool.sd_name = unit.name;
                            tool.display_name = unit.name;
                            tool.cata = unit.unit_race.ToString();
                            // Icon lookup tries the "cmd", "monster" and "boss" sets in that
                            // order; a unit found in none keeps the tool's default icon.
                            if (IconDic.self.Has("cmd", unit.name))
                            {
                                tool.tool_icon = IconDic.self.Get("cmd", unit.name);
                            }
                            else if (IconDic.self.Has("monster", unit.name))
                            {
                                tool.tool_icon = IconDic.self.Get("monster", unit.name);
                            }
                            else if (IconDic.self.Has("boss", unit.name))
                            {
                                tool.tool_icon = IconDic.self.Get("boss", unit.name);
                            }

                            tools.Add(tool);
                        }
                    }

                    SelectTool(tools[0]);
                }
                break;
            case ED_STATE.DATA:
                {
                    var base_ = new TOOL_Point_Select();
                    base_.tool_icon = ui.tex_selector;
                    base_.display_name = "Select";
                    base_.total_objs = datas;
                    tools.Add(base_);



                    // Point tools appear in this fixed order after the select tool; each gets its
                    // icon and name from the point type through CreateTool_Point.
                    tools.Add(CreateTool_Point(MapEdPointType.NODE_HOME));
                    tools.Add(CreateTool_Point(MapEdPointType.NODE_ENEMY));
                    tools.Add(CreateTool_Point(MapEdPointType.NODE_END));
                    tools.Add(CreateTool_Point(MapEdPointType.NODE_OPEN));
                    tools.Add(CreateTool_Point(MapEdPointType.NODE_SP));
                    tools.Add(CreateTool_Point(MapEdPointType.NODE_TARGET));
                    tools.Add(CreateTool_Point(MapEdPointType.NODE_ROUTE));

                    tools.Add(CreateTool_Point(MapEdPointType.BOX));
                    tools.Add(CreateTool_Point(MapEdPointType.DROP));
                    tools.Add(CreateTool_Point(MapEdPointType.REGION));
                    tools.Add(CreateTool_Point(MapEdPointType.X_HOME));
                    tools.Add(CreateTool_Point(MapEdPointType.X_RES));
                    tools.Add(CreateTool_Point(MapEdPointType.X_MONSTER));
                    tools.Add(CreateTool_Point(MapEdPointType.X_MONSTER_M));
                    tools.Add(CreateTool_Point(MapEdPointType.X_MONSTER_S));
                    tools.Add(CreateTool_Point(MapEdPointType.X_BOSS));
                    tools.Add(CreateTool_Point(MapEdPointType.X_REWARD));
                    tools.Add(CreateTool_Point(MapEdPointType.X_EVENT));
                    tools.Add(CreateTool_Point(MapEdPointType.X_SP));
                    tools.Add(CreateTool_Point(MapEdPointType.X_WAVE));
                    tools.Add(CreateTool_Point(MapEdPointType.X_ROAD));
                    tools.Add(CreateTool_Point(MapEdPointType.X_STATION));
                    tools.Add(CreateTool_Point(MapEdPointType.X_DEF));
                    tools.Add(CreateTool_Point(MapEdPointType.COMMENT));

                    SelectTool(tools[0]);
                }
                break;

            case ED_STATE.COLOR:
                {
                    var base_ = new TOOL_ColorMask();
                    base_.display_name = "ColorMask";
                    tools.Add(base_);

                    // The color mask tool is selected before the level visual tools are added; the
                    // Render call after the switch then shows the whole list.
                    SelectTool(tools[0]);


                    // make tool for level visual
                    SingletonCMN<GlobalSD>.self.Touch();
                    foreach (var sdlv in SD_Level_Visual.dic.Values)
                    {
                        var macro = new TOOL_LevelVisual();
                        macro.sdlv = sdlv;
                        macro.display_name = sdlv.name;
                        tools.Add(macro);
                    }

                }
                break;
        }

        tool_list.Render(false);
    }

    private TOOL_Brush CreateBrush(string name, Color base_color)
    {
        var tool = new TOOL_Brush();
        tool.display_name = name;
        tool.color = base_color;
        tool.UpdateTex();

        return tool;
    }

    private TOOL_DataPoint CreateTool_Point(MapEdPointType i_type)
    {
        var tool = new TOOL_DataPoint();
        // Icon key is the enum member's name, e.g. "NODE_HOME" in the "maped" icon set.
        tool.tool_icon = IconDic.self.Get("maped", ("" + i_type));
        tool.display_name = "Point-" + i_type;
        tool.tool_type = i_type;

        return tool;
    }

    /// <summary>
    /// With render true the whole tool list is drawn again; with false only the highlighted entry
    /// changes. Bottom buttons are cleared before OnSelect so the new tool can add its own.
    /// </summary>
    public void SelectTool(ISLED_Tool tool, bool render = true)
    {
        cur_tool = tool;

        if (render)
            tool_list.Render(false);
        else
            tool_list.UpdateSelectTool();

        ui.ClearBottomBtn();
        cur_tool.OnSelect();
    }

    #region FILE & MAP OPERATION

    public void OnBtn_MapInfo()
    {
        ui.pop_mapInfo.Show();
    }

    public void OnBtn_ToMain()
    {
        // Confirmation popup; the scene change happens only when its OK button is pressed.
        SingletonCMN<UI_Manager>.self.popup_general.Show("转到Main, \n目前未保存的改动会损失", false);
        SingletonCMN<UI_Manager>.self.popup_general.SetButton1("OK", () =>
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("MAIN");
        });
    }
    public void OnBtn_TestMap()
    {
        SingletonCMN<UI_Manager>.self.popup_general.Show("测试地图只会测试已保存的版本.\n目前未保存的改动会损失", false);
        SingletonCMN<UI_Manager>.self.popup_general.SetButton1("OK", () =>
        {
            DoTestMap();
        });
    }

    public void OnBtn_TestTut()
    {
        SingletonCMN<UI_Manager>.self.popup_general.Show("测试地图只会测试已保存的版本.\n目前未保存的改动会损失", false);
        SingletonCMN<UI_Manager>.self.popup_general.SetButton1("OK", () =>
        {
        });
    }

    public void OnBtn_TestStandard()
    {
        SingletonCMN<UI_Manager>.self.popup_general.Show("测试地图只会测试已保存的版本.\n目前未保存的改动会损失", false);
        SingletonCMN<UI_Manager>.self.popup_general.SetButton1("OK", () =>
        {
            DoTestMap_Standard();
        });
    }

    /// <summary>
    /// Starts the game scene on the map named by cur_fileObject, so it needs a map that was loaded
    /// or saved and tests what is stored under that name, not the unsaved edits. Game data is
    /// started with the test config if it has not been set up yet.
    /// </summary>
    private void DoTestMap()
    {
        SingletonCMN<GlobalObject>.self.Touch();
        if (!SingletonCMN<GlobalObject>.self.game_data_inited)
        {
            SingletonCMN<GlobalObject>.self.StartWithConfig(GameStartConfig.GetTestConfig());
        }

        CPScript cp = new CPScript();
        cp.InitAsTest();

        SD_Level level;

        // Maps of type "BOSS" use the boss level entry and all others the normal assault entry;
        // map flip is random here, while DoTestMap_Standard uses no flip and a fixed level.
        if (this.cur_fileObject.map_type == "BOSS")
        {
            level = SD_Level.dic["BARREN_BOSS_FOG_1"];
        }
        else
        {
            level = SD_Level.dic["ASSAULT_NORMAL"];
        }


        LevelConfigeration cig = new LevelConfigeration();
        cig.sd_level = SD_Level.dic[level.name];
        cig.map_name = this.cur_fileObject.name;
        cig.map_flip = MapFlipStrategy.RANDOM;
        // The stage name must be a key of SD_Stage.dic, or the dictionary indexer throws.
        cig.stage = SD_Stage.dic[cur_fileObject.stage];
        var ld = cig.sd_level.GenLevelDataObj();
        ld.Create(cig);

        SingletonCMN<GlobalObject>.self.cur_compaign = cp;
        // The level data is handed to the STG scene through a static field before the scene loads.
        STG.level_data = ld;
        STG.level_data.cpscript = cp;

        UnityEngine.SceneManagement.SceneManager.LoadScene("STG");
    }

    private void DoTestMap_Standard()
    {
        SingletonCMN<GlobalObject>.self.Touch();
        if (!SingletonCMN<GlobalObject>.self.game_data_inited)
        {
            SingletonCMN<GlobalObject>.self.StartWithConfig(GameStartConfig.GetTestConfig());
        }

        CPScript cp = new CPScript();
        cp.InitAsTest();

        SD_Level level = SD_Level.dic["FIXED_ASSAULT"];

        LevelConfigeration cig = new LevelConfigeration();
        cig.sd_level = SD_Level.dic[level.name];
        cig.map_name = this.cur_fileObject.name;
        cig.map_flip = MapFlipStrategy.NONE;
        cig.stage = SD_Stage.dic[cur_fileObject.stage];
        var ld = cig.sd_level.GenLevelDataObj();
        ld.Create(cig);

        SingletonCMN<GlobalObject>.self.cur_compaign = cp;
        STG.level_data = ld;
        STG.level_data.cpscript = cp;

        UnityEngine.SceneManagement.SceneManager.LoadScene("STG");
    }

    /// <summary>
    /// Replaces the design with an empty 85 by 85 map and an 80 by 80 camera area. The file state
    /// is set to NEW, so the first Save goes through SaveAs to ask for a name.
    /// </summary>
    public void New()
    {
        file_state = FILE_STATUS.NEW;
        cur_file_name = "new_island";

        cur_mapDesign = new MapDesign();
        // Listeners run right after the new design is assigned, before the default sizes and type
        // are filled in.
        EVENT_NEW_DESIGN?.Invoke();

        cur_mapDesign.map_size_x = cur_mapDesign.map_size_y = 85;
        cur_mapDesign.cam_size_x = cur_mapDesign.cam_size_y = 80;
        cur_mapDesign.map_type = "NORMAL";
        cur_mapDesign.map_stage = "BARREN";

        UpdateMapSize();
        ClearData();

        RefreshTerrain();
        // The old cur_colorMask is not in the new design's dictionary, so SwitchColorLayer looks
        // for a GROUND mask in the new design and makes a white one if there is none.
        SwitchColorLayer(TexType.GROUND);
    }

    /// <summary>
    /// The maps saved in the map folder, as their paths below it without ".asset" ("sub/name" for
    /// a sub folder), and the shipped maps: the names Load opens.
    /// </summary>
    public string[] GetFileList()
    {
        var ret = new List<string>();

        // Example: a file at ".../Maps/Resources/map/forest/a1.asset" becomes "forest/a1", with
        // backslashes turned into slashes.
        string dir = Application.dataPath + FILE_PATH_LONG.Substring("Assets".Length);
        if (Directory.Exists(dir))
        {
            foreach (var file in Directory.GetFiles(dir, "*.asset", SearchOption.AllDirectories))
            {
                ret.Add(file.Substring(dir.Length, file.Length - dir.Length - ".asset".Length).Replace('\\', '/'));
            }
        }
        foreach (var mdo in Resources.LoadAll<MapDesignObject>(FILE_PATH_SHORT))
        {
            // LoadAll also returns assets in sub folders; only an asset that loads back by "map/"
            // plus its bare name is added, and names already found on disk are skipped.
            if (Resources.Load<MapDesignObject>(FILE_PATH_SHORT + mdo.name) == mdo && !ret.Contains(mdo.name))
                ret.Add(mdo.name);
        }
        // The list is sorted and the same for Load and SaveAs.
        ret.Sort();

        return ret.ToArray();
    }

    /// <summary>
    /// Shows the file popup; on confirm the chosen map is loaded from Resources and the editor is
    /// rebuilt from it. If nothing loads under that name, it logs and leaves the current design
    /// untouched.
    /// </summary>
    public void Load()
    {
        pop_file.Show("打开", GetFileList(), () =>
         {
             string file_to_open = pop_file.file_name;
             Debug.Log("file_to_open: " + file_to_open);

             MapDesignObject mdo = Resources.Load<MapDesignObject>(FILE_PATH_SHORT + file_to_open);
             if (mdo == null)
             {
                 Debug.Log("File can not be opened");
                 return;
             }

             cur_file_name = file_to_open;
             file_state = FILE_STATUS.LOADED;
             cur_fileObject = mdo;



             cur_mapDesign = new MapDesign();
             EVENT_NEW_DESIGN?.Invoke();

             // Header fields are copied from the file object after the data is loaded, so the
             // asset's sizes, stage, type and visual override anything stored in the data.
             cur_mapDesign.Load(cur_fileObject.data);

             cur_mapDesign.map_size_x = cur_fileObject.map_size_x;
             cur_mapDesign.map_size_y = cur_fileObject.map_size_y;
             cur_mapDesign.cam_size_x = cur_fileObject.cam_size_x;
             cur_mapDesign.cam_size_y = cur_fileObject.cam_size_y;
             cur_mapDesign.map_stage = cur_fileObject.stage;
             cur_mapDesign.map_type = cur_fileObject.map_type;
             cur_mapDesign.empty_tile_name = cur_fileObject.empty_tile_name;
             cur_mapDesign.default_visual = cur_fileObject.default_visual;

             // Sizes are applied before ClearData and before the objects are rebuilt, so the
             // border lines and mask size fit the loaded map.
             UpdateMapSize();
             ClearData();

             // ReloadActor and ReloadPoint select each object they create, ReloadUnit and
             // ReloadUnitGroup do not, so after loading the selection holds the last point, or the
             // last actor if there are no points.
             foreach (var tac in cur_mapDesign.actors)
             {
                 ReloadActor(tac, tac.pos);
             }

             foreach (var tac in cur_mapDesign.points)
             {
                 ReloadPoint(tac, tac.pos);
             }

             foreach (var te in cur_mapDesign.units)
             {
                 ReloadUnit(te, te.wpos);
             }

             foreach (var te in cur_mapDesign.groups)
             {
                 ReloadUnitGroup(te, te.wpos);
             }

             RefreshTerrain();

             // Nulling the mask makes SwitchColorLayer pick the loaded design's GROUND mask
             // instead of keeping a texture from the previous design.
             cur_colorMask = null;
             SwitchColorLayer(TexType.GROUND);
             ReloadLevelVisual(cur_mapDesign.default_visual);
         },
         null);
    }

    /// <summary>
    /// Loads a design given in memory: it is serialized into cur_fileObject, created if there is
    /// none, and the scene objects are rebuilt. cur_file_name and file_state stay as they were, and
    /// EVENT_NEW_DESIGN is not raised.
    /// </summary>
    public void Load(MapDesign design)
    {
        this.cur_mapDesign = design;

        string tmp = design.Save_V2();

        if(cur_fileObject==null)
            cur_fileObject = ScriptableObject.CreateInstance<MapDesignObject>();

        FillFileObject(tmp);

        UpdateMapSize();
        ClearData();

        foreach (var tac in cur_mapDesign.actors)
        {
            ReloadActor(tac, tac.pos);
        }

        foreach (var tac in cur_mapDesign.points)
        {
            ReloadPoint(tac, tac.pos);
        }

        foreach (var te in cur_mapDesign.units)
        {
            ReloadUnit(te, te.wpos);
        }

        foreach (var te in cur_mapDesign.groups)
        {
            ReloadUnitGroup(te, te.wpos);
        }

        RefreshTerrain();

        cur_colorMask = null;
        SwitchColorLayer(TexType.GROUND);
        ReloadLevelVisual(cur_mapDesign.default_visual);
    }

    /// <summary>
    /// A NEW design goes to SaveAs, which sets a name and the LOADED state and then calls Save
    /// again.
    /// </summary>
    public void Save()
    {
        if (this.file_state == FILE_STATUS.NEW)
        {
            SaveAs();
            return;
        }

        // The map of this name (a new one if none) takes the design as version 2 data and is
        // written to the map folder, where Load and the game's MapManager find it.
        cur_fileObject = Resources.Load<MapDesignObject>(FILE_PATH_SHORT + cur_file_name);
        if (cur_fileObject == null)
        {
            cur_fileObject = ScriptableObject.CreateInstance<MapDesignObject>();
            // Only the last path part names the asset: "forest/a1" gives "a1", which is also what
            // GetFileList lists for the top folder.
            cur_fileObject.name = Path.GetFileName(cur_file_name);
        }

        FillFileObject(cur_mapDesign.Save_V2());

        string path = Application.dataPath + FILE_PATH_LONG.Substring("Assets".Length) + cur_file_name + ".asset";
        // Creates any sub folder in the name, e.g. "forest" for "forest/a1", before writing.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, JsonUtility.ToJson(cur_fileObject, true));
    }

    /// <summary>
    /// Copies the header fields of cur_mapDesign into cur_fileObject and marks its data as version
    /// 2; cur_fileObject must already be set.
    /// </summary>
    void FillFileObject(string data)
    {
        cur_fileObject.data_version = 2.0f;
        cur_fileObject.data = data;
        cur_fileObject.map_size_x = cur_mapDesign.map_size_x;
        cur_fileObject.map_size_y = cur_mapDesign.map_size_y;
        cur_fileObject.cam_size_x = cur_mapDesign.cam_size_x;
        cur_fileObject.cam_size_y = cur_mapDesign.cam_size_y;
        cur_fileObject.map_type = cur_mapDesign.map_type;
        cur_fileObject.stage = cur_mapDesign.map_stage;
        cur_fileObject.empty_tile_name = cur_mapDesign.empty_tile_name;
        cur_fileObject.default_visual = cur_mapDesign.default_visual;
    }

    public void SaveAs()
    {
        pop_file.Show("另存为", GetFileList(), () =>
        {
            cur_file_name = pop_file.file_name;
            file_state = FILE_STATUS.LOADED;
            Save();
        },
        null);
    }

    /// <summary>
    /// Destroys every child of this transform, which covers all placed actors, points, units and
    /// groups, and clears the lists that track them along with the selection and the terrain
    /// renderer. The design data itself is kept.
    /// </summary>
    public void ClearData()
    {
        DIC_EXT.DestroyChildren(transform);
        actors.Clear();
        units.Clear();
        datas.Clear();
        groups.Clear();

        selected_obj.Clear();

        terrain_render.Clear();
    }

    #endregion

    #region TERRAIN FUNCTIONS

    public void UpdateMapSize()
    {
        // The border shader gets half sizes, since the map is centered on the origin.
        mat_bd_lines.SetFloat("_MapBorderX", (cur_mapDesign.map_size_x / 2));
        mat_bd_lines.SetFloat("_MapBorderY", (cur_mapDesign.map_size_y / 2));
        mat_bd_lines.SetFloat("_CamBorderX", (cur_mapDesign.cam_size_x / 2));
        mat_bd_lines.SetFloat("_CamBorderY", (cur_mapDesign.cam_size_y / 2));

        // Resets the renderer's color mask at the new map size; masks are passed again once
        // painting starts.
        terrain_render.SetColorMask(null, cur_mapDesign.map_size_x, cur_mapDesign.map_size_y, MapFlipStrategy.NONE);
    }

    public void RefreshTerrain()
    {
        terrain_render.empty_tile_name = cur_mapDesign.empty_tile_name;
        // The renderer draws from the design's tile dictionary, so RefreshTerrain is needed after
        // the design is replaced.
        terrain_render.LinkData(cur_mapDesign.tiles);
        terrain_render.Render();
    }

    /// <summary>
    /// Removes from every tile the layers whose name is not a known terrain option; a tile left
    /// with no layers stays in the dictionary.
    /// </summary>
    public void ClearEmptyBrushInTiles()
    {
        foreach (MapDesignTile mdt in cur_mapDesign.tiles.Values)
        {
            // Keys are copied first because removing from a dictionary while enumerating it
            // throws.
            var keys = new List<string>();
            keys.AddRange(mdt.data.Keys);
            foreach (string k in keys)
            {
                if (!GlobalTerrain.dic_tex.ContainsKey(k))
                {
                    mdt.data.Remove(k);
                }
            }
        }
    }

    /// <summary>
    /// Example output for a tile with two layers: "grass-sand-".
    /// </summary>
    public void PrintTileData(Inctor2 pos)
    {
        if (!cur_mapDesign.tiles.ContainsKey(pos))
        {
            Debug.Log("NONE");
            return;
        }

        string data = "";
        foreach (string mdt in cur_mapDesign.tiles[pos].data.Keys)
        {
            data += mdt + "-";
        }

        Debug.Log(data);
    }

    /// <summary>
    /// Positions are centered on the origin; for an 85 wide map, x from -42 to 42 is inside and 43
    /// is out.
    /// </summary>
    public bool OutOfBound(Inctor2 pos)
    {
        if (pos.x < (-cur_mapDesign.map_size_x / 2) ||
            pos.x > (cur_mapDesign.map_size_x / 2) ||
            pos.y < (-cur_mapDesign.map_size_y / 2) ||
            pos.y > (cur_mapDesign.map_size_y / 2))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Paints or erases one terrain layer on one tile and grows the dirty area that
    /// DrawTerrain_Update later renders.
    /// </summary>
    public void DrawTerrain(Inctor2 pos, TerrainOptionBase tex, TOOL_Terrain.TerrainToolOp op)
    {
        if (OutOfBound(pos))
            return;

        // Tiles are created only when first painted.
        if (!cur_mapDesign.tiles.ContainsKey(pos))
        {
            var brush = new MapDesignTile();
            brush.pos = pos;
            cur_mapDesign.tiles.Add(pos, brush);
        }

        cur_mapDesign.tiles[pos].DrawValue(tex.name, op);

        // A tile whose last layer was erased is removed, so the dictionary holds only tiles with
        // data.
        if (cur_mapDesign.tiles[pos].data.Count == 0)
        {
            cur_mapDesign.tiles.Remove(pos);
        }

        if (working_terrain_bounds_exist)
        {
            working_terrain_bounds.Encapsulate(STG.toWP(pos));
            return;
        }

        // The first tile of a stroke starts a 2 by 2 box around its world position; later tiles
        // stretch that box.
        working_terrain_bounds = new Bounds(STG.toWP(pos), new Vector3(2, 2));
        working_terrain_bounds_exist = true;
    }


    /// <summary>
    /// Works only on tiles that already exist, then draws that layer again over the whole map.
    /// </summary>
    public void ClearTerrain(TerrainOptionBase tex)
    {
        foreach (MapDesignTile mdt in cur_mapDesign.tiles.Values)
        {
            mdt.DrawValue(tex.name, TOOL_Terrain.TerrainToolOp.ERASE);
        }

        terrain_render.Render(tex);
    }

    /// <summary>
    /// Tiles never painted are not in the dictionary, so they are not filled.
    /// </summary>
    public void FullFillTerrain(TerrainOptionBase tex)
    {
        foreach (MapDesignTile mdt in cur_mapDesign.tiles.Values)
        {
            mdt.DrawValue(tex.name, TOOL_Terrain.TerrainToolOp.DRAW);
        }

        terrain_render.Render(tex);
    }

    #endregion TERRAIN FUNCTIONS

    #region COLOR MASK FUNCTOIN

    /// <summary>
    /// Size follows map size times accuracy: 85 by 85 at accuracy 2 gives 170 by 170 white pixels.
    /// </summary>
    public Texture2D GetNewWhiteTexture()
    {
        var ret = new Texture2D((int)cur_mapDesign.map_size_x * accuracy, (int)cur_mapDesign.map_size_y * accuracy);

        var cols = ret.GetPixels();
        for (int i = 0; i < cols.Length; i++)
            cols[i] = Color.white;

        ret.SetPixels(cols);
        ret.Apply();

        return ret;
    }

    /// <summary>
    /// Keeps one mask per TexType: the current mask stays if it already has this type, an existing
    /// mask of the type is reused, and otherwise a new white mask is added under that type.
    /// </summary>
    public void SwitchColorLayer(TexType tex_type)
    {
        if (cur_colorMask != null && cur_mapDesign.dic_color_terrain.ContainsKey(cur_colorMask) &&
            cur_mapDesign.dic_color_terrain[cur_colorMask] == tex_type)
            return;

        bool got_found = false;

        foreach (KeyValuePair<Texture2D, TexType> kvp in cur_mapDesign.dic_color_terrain)
        {
            if (kvp.Value == tex_type)
            {
                cur_colorMask = kvp.Key;
                got_found = true;
                break;
            }
        }

        if (got_found)
            return;

        cur_colorMask = GetNewWhiteTexture();
        cur_mapDesign.dic_color_terrain.Add(cur_colorMask, tex_type);
    }

    /// <summary>
    /// Paints a round brush of radius size pixels around a world position; the color is full
    /// strength at the center and fades to the old pixel color at the edge. Masks that no longer
    /// match the map size are resampled first.
    /// </summary>
    public void DrawColorMask(Vector2 pos, Color col, int size)
    {
        Vector2 half_map_offset = new Vector2(cur_mapDesign.map_size_x / 2, cur_mapDesign.map_size_y / 2);

        if (cur_colorMask.width != (int)cur_mapDesign.map_size_x * accuracy)
            SetAccuracy(accuracy, true);

        if (cur_colorMask.height != (int)cur_mapDesign.map_size_y * accuracy)
            SetAccuracy(accuracy, true);

        // World position is shifted by half the map so the map's lower left corner is pixel 0,
        // then scaled by accuracy.
        Inctor2 tpos = new Inctor2((pos + half_map_offset) * accuracy);

        // For size 3 the loop covers offsets -2 to 2 on each axis, a 5 by 5 square; corners
        // farther than size are skipped below.
        for (int x = 1 - size; x < size; x++)
        {
            for (int y = 1 - size; y < size; y++)
            {
                Inctor2 pixel_pos = tpos + new Inctor2(x, y);

                // Pixels below zero or past the map size are skipped, so a brush at the edge
                // paints only its part inside the mask.
                if (pixel_pos.x < 0 ||
                    pixel_pos.y < 0 ||
                    pixel_pos.x > (cur_mapDesign.map_size_x * accuracy) ||
                    pixel_pos.y > (cur_mapDesign.map_size_y * accuracy)) continue;

                var dist = Inctor2.Distance(tpos, pixel_pos);

                if (dist > size)
                    continue;

                var oldcol = cur_colorMask.GetPixel(pixel_pos.x, pixel_pos.y);
                // Lerp weight is distance over size: at distance 0 the pixel takes col fully, and
                // at distance size it keeps its old color.
                var t = Color.Lerp(col, oldcol, dist / size);

                cur_colorMask.SetPixel(pixel_pos.x, pixel_pos.y, t);
            }
        }

        cur_colorMask.Apply();

        // All masks are passed again so the renderer shows the new pixels.
        terrain_render.SetColorMask(cur_mapDesign.dic_color_terrain, cur_mapDesign.map_size_x, cur_mapDesign.map_size_y, MapFlipStrategy.NONE);
    }

    /// <summary>
    /// Changes pixels per map unit and resamples every mask to the new size; force makes it
    /// resample even when the value is unchanged. Example: an 85 map going from accuracy 2 to 4
    /// turns 170 pixel masks into 340 pixel ones.
    /// </summary>
    public void SetAccuracy(int value, bool force = false)
    {
        if (accuracy == value && !force)
            return;

        accuracy = value;

        float newX = (int)cur_mapDesign.map_size_x * accuracy;
        float newY = (int)cur_mapDesign.map_size_y * accuracy;

        // Keys are copied because the loop below adds and removes dictionary entries.
        var LIST_KEY = new List<Texture2D>();

        foreach (Texture2D t2d in cur_mapDesign.dic_color_terrain.Keys)
        {
            LIST_KEY.Add(t2d);
        }

        foreach (Texture2D old_tex in LIST_KEY)
        {
            var newTex = new Texture2D((int)newX, (int)newY);

            for (int x = 0; x < newX; x++)
            {
                for (int y = 0; y < newY; y++)
                {
                    // Bilinear sampling at the same relative position stretches the old mask over
                    // the new size.
                    Color newColor = old_tex.GetPixelBilinear(x / newX, y / newY);
                    newTex.SetPixel(x, y, newColor);
                }
            }

            newTex.Apply();

            // The new texture takes the old one's TexType, and cur_colorMask follows it if it was
            // the one resampled.
            cur_mapDesign.dic_color_terrain.Add(newTex, cur_mapDesign.dic_color_terrain[old_tex]);
            cur_mapDesign.dic_color_terrain.Remove(old_tex);

            if (old_tex == cur_colorMask)
                cur_colorMask = newTex;
        }

        terrain_render.SetColorMask(cur_mapDesign.dic_color_terrain, cur_mapDesign.map_size_x, cur_mapDesign.map_size_y, MapFlipStrategy.NONE);
    }

    public int GetAccuracy()
    {
        return accuracy;
    }

    #endregion COLOR MASK FUNCTOIN

    #region OBJ FUNCTIONS

    /// <summary>
    /// Turns the highlight off on every selected object before emptying the list.
    /// </summary>
    public void ClearSelObj()
    {
        foreach (ISLED_Obj iobj in selected_obj)
        {
            iobj.SetSelection(false);
        }
        selected_obj.Clear();
    }

    /// <summary>
    /// Without add the selection is replaced; with add the object joins it. Every selected object
    /// is then marked selected.
    /// </summary>
    public void SelectObj(ISLED_Obj act, bool add = false)
    {
        if (!add)
        {
            ClearSelObj();
        }
        selected_obj.Add(act);

        List<GameObject> tobj = new List<GameObject>();
        foreach (ISLED_Obj iobj in selected_obj)
        {
            iobj.SetSelection(true);
            tobj.Add(iobj.gameObject);
        }
    }

    public void SelectObj(List<ISLED_Obj> acts, bool add = false)
    {
        if (!add)
        {
            ClearSelObj();
        }
        selected_obj.AddRange(acts);

        List<GameObject> tobj = new List<GameObject>();
        foreach (ISLED_Obj iobj in selected_obj)
        {
            iobj.SetSelection(true);
            tobj.Add(iobj.gameObject);
        }

    }


    #region ACTOR

    /// <summary>
    /// Creates the design record for a new actor of this type, builds its GameObject at pos and
    /// makes it the only selection.
    /// </summary>
    public void PlaceActor(Actor brush_actor, Vector3 pos)
    {
        var act = new MapDesignActor();
        act.code_name = brush_actor.name;

        cur_mapDesign.actors.Add(act);

        ISLED_Obj_Actor go = CreateGO_Actor(act, pos);

        actors.Add(go);

        SelectObj(go);
    }

    /// <summary>
    /// Actors whose code name no longer exists are skipped with a log; their record stays in the
    /// design.
    /// </summary>
    public void ReloadActor(MapDesignActor act, Vector3 pos)
    {
        if (!Actor.dic_object.ContainsKey(act.code_name))
        {
            Debug.Log("CAN'T FIND sprite  " + act.code_name);
            return;
        }

        ISLED_Obj_Actor go = CreateGO_Actor(act, pos);

        actors.Add(go);

        SelectObj(go);
    }

    /// <summary>
    /// The wrapper GameObject carries the editor component and sits under this transform, so
    /// ClearData destroys it; the actor's generated visual is a child at local zero.
    /// </summary>
    private ISLED_Obj_Actor CreateGO_Actor(MapDesignActor act, Vector3 pos)
    {
        GameObject ga = new GameObject(act.code_name);
        ga.transform.SetParent(transform);
        ga.transform.position = pos;

        GameObject ac_go = Actor.dic_object[act.code_name].GenRandomObject(pos);
        ac_go.transform.parent = ga.transform;
        ac_go.transform.localPosition = Vector2.zero;

        ISLED_Obj_Actor iact = ga.AddComponent<ISLED_Obj_Actor>();
        iact.Init(act);

        return iact;
    }

    #endregion

    #region CITY DATA

    /// <summary>
    /// Takes the object out of the design, out of its tracking list and out of the selection, then
    /// destroys it; units and groups use their own remove methods for the design side.
    /// </summary>
    public void RemoveObject(ISLED_Obj obj)
    {
        if (obj is ISLED_Obj_Actor)
        {
            var tobj = (ISLED_Obj_Actor)obj;
            cur_mapDesign.actors.Remove(tobj.mapdesign_actor);
            actors.Remove(tobj);
        }
        else if (obj is ISLED_Obj_Point)
        {
            var tobj = (ISLED_Obj_Point)obj;
            cur_mapDesign.points.Remove(tobj.mapdesign_point);
            // Links from and to the point are cut before it leaves the list, so no other point
            // keeps a link to it.
            RemoveNodeLinkAll(obj as ISLED_Obj_Point);
            datas.Remove(tobj);
        }
        else if (obj is ISLED_Obj_Unit)
        {
            RemoveUnit(obj as ISLED_Obj_Unit);
        }
        else if (obj is ISLED_Obj_UnitGroup)
        {
            RemoveUnitGroup(obj as ISLED_Obj_UnitGroup);
        }

        selected_obj.Remove(obj);
        Destroy(obj.gameObject);
    }

    /// <summary>
    /// Clears the point's own links and removes it from every other point's next_pos.
    /// </summary>
    public void RemoveNodeLinkAll(ISLED_Obj_Point obj)
    {
        if (obj.mapdesign_point == null)
            return;

        obj.mapdesign_point.next_pos?.Clear();

        foreach (var mio in this.cur_mapDesign.points)
        {
            if (mio == null)
                continue;

            mio.next_pos?.Remove(obj.mapdesign_point);
        }
    }

    /// <summary>
    /// Removes links between every pair of selected points; the foreach casts each selected object
    /// to ISLED_Obj_Point, so the selection must hold only points.
    /// </summary>
    public void RemoveNodeLinkSelected()
    {
        foreach (ISLED_Obj_Point src in selected_obj)
        {
            if (src.mapdesign_point != null)
            {
                foreach (ISLED_Obj_Point tar in selected_obj)
                {
                    if (src.mapdesign_point != null)
                    {
                        src.mapdesign_point.next_pos.Remove(tar.mapdesign_point);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds a data point of the given type at a world position and selects it alone.
    /// </summary>
    public void CreatePoint(MapEdPointType type, Vector2 point)
    {
        MapDesignPos newpoint;

        if (type == MapEdPointType.NODE_HOME ||
            type == MapEdPointType.NODE_ENEMY ||
            type == MapEdPointType.NODE_END ||
            type == MapEdPointType.NODE_ROUTE ||
            type == MapEdPointType.NODE_OPEN ||
            type == MapEdPointType.NODE_TARGET ||
            type == MapEdPointType.NODE_SP
            )
        {
            newpoint = new MapDesignPos();
        }
        else
        {
            newpoint = new MapDesignPos();
        }

        newpoint.pos = point;
        newpoint.type = type;

        this.cur_mapDesign.points.Add(newpoint);

        ISLED_Obj_Point go = CreateGO_Point(newpoint, point);

        this.datas.Add(go);

        // Holding L while placing links the points already selected to the new one, then the new
        // point alone is selected, so clicking in a row builds a chain: point A selected, click
        // with L, A gets a link to new point B and B becomes the selection.
        if (Input.GetKey(KeyCode.L))
        {
            SelectObj(go, true);
            foreach (ISLED_Obj_Point iobj in self.selected_obj)
            {
                if (iobj == go && iobj.mapdesign_point != null)
                    self.LinkNewPointToSelect(iobj.mapdesign_point);
            }
        }

        SelectObj(go);
    }

    /// <summary>
    /// Adds a link from each selected point to mdpoint, skipping mdpoint itself, sources of type
    /// NODE_HOME or NODE_ENEMY, and links that already exist.
    /// </summary>
    public void LinkNewPointToSelect(MapDesignPos mdpoint)
    {
        foreach (ISLED_Obj_Point iobj in selected_obj)
        {
            if (iobj.mapdesign_point == mdpoint)
                continue;

            if (iobj.mapdesign_point.type != MapEdPointType.NODE_HOME &&
                iobj.mapdesign_point.type != MapEdPointType.NODE_ENEMY
                )
            {
                var mdu = iobj.mapdesign_point;

                if (!mdu.next_pos.Contains(mdpoint))
                    mdu.next_pos.Add(mdpoint);
            }
        }
    }

    /// <summary>
    /// Ignores null and self links and never adds a link twice; with duplex the reverse link is
    /// added too.
    /// </summary>
    public void LinkPoint(MapDesignPos source_pos, MapDesignPos target_pos, bool duplex = true)
    {
        var src_jp = source_pos;
        var tar_jp = target_pos;

        if (src_jp == null || tar_jp == null || src_jp == tar_jp)
            return;

        if (!src_jp.next_pos.Contains(tar_jp))
            src_jp.next_pos.Add(tar_jp);

        if (duplex && !tar_jp.next_pos.Contains(src_jp))
            tar_jp.next_pos.Add(src_jp);
    }

    public void ReloadPoint(MapDesignPos data, Vector3 pos)
    {
        ISLED_Obj_Point go = CreateGO_Point(data, pos);

        this.datas.Add(go);

        SelectObj(go);
    }

    private ISLED_Obj_Point CreateGO_Point(MapDesignPos data, Vector3 pos)
    {
        // Needs a "MAPED_POINT" prefab in Resources that carries an ISLED_Obj_Point component.
        GameObject ga = Instantiate(Resources.Load<GameObject>("MAPED_POINT"));
        ga.transform.SetParent(transform);

        ga.transform.position = pos;

        ISLED_Obj_Point iobj = ga.GetComponent<ISLED_Obj_Point>();
        iobj.Init(data);
        return iobj;
    }

    #endregion

    #region UNITS

    /// <summary>
    /// name must be a key of SD_UNIT.dic, or the lookup throws before anything is created.
    /// </summary>
    public void PlaceUnit(string name, Vector3 pos, Fraction fraction)
    {
        SD_UNIT sdunit = SD_UNIT.dic[name];

        MapDesignUnit mdu = new MapDesignUnit();
        mdu.sd_name = name;
        mdu.wpos = pos;
        mdu.fraction = fraction;

        ISLED_Obj_Unit p = CreateGO_Unit(mdu, pos);

        this.cur_mapDesign.units.Add(mdu);
        units.Add(p);

        SelectObj(p);
    }

    public void ReloadUnit(MapDesignUnit mdu, Vector3 pos)
    {
        ISLED_Obj_Unit GoUnit = CreateGO_Unit(mdu, pos);

        units.Add(GoUnit);
    }

    /// <summary>
    /// Removes the unit from the design and from its group's unit list if it has a group, then from
    /// the editor lists, and destroys it.
    /// </summary>
    public void RemoveUnit(ISLED_Obj_Unit obj)
    {
        selected_obj.Remove(obj);

        cur_mapDesign.units.Remove(obj.mapdesign_unit);
        obj.mapdesign_unit.group?.units.Remove(obj.mapdesign_unit);

        this.units.Remove(obj);
        this.selected_obj.Remove(obj);

        Destroy(obj.gameObject);
    }

    /// <summary>
    /// Creates a group record at pos and gives it a free name by adding a number suffix.
    /// </summary>
    public void PlaceUnitGroup(string name, Vector3 pos, Fraction fraction)
    {
        var mdu_group = new MapDesignUnitGroup();
        mdu_group.name = name;

        int base_num = 0;
        // One pass over the groups counts up whenever a group matches the current candidate: with
        // "GROUP" then "GROUP1" in the list the result is "GROUP2", with an empty list it stays
        // "GROUP". The result depends on the order of the list.
        foreach (MapDesignUnitGroup ug in cur_mapDesign.groups)
        {
            if (ug.name == (mdu_group.name + (base_num > 0 ? base_num.ToString() : "")))
            {
                base_num++;
                continue;
            }
        }

        mdu_group.name = mdu_group.name + (base_num > 0 ? base_num.ToString() : "");

        mdu_group.wpos = pos;
        mdu_group.fraction = fraction;

        ISLED_Obj_UnitGroup mog = CreateGO_UnitGroup(mdu_group, pos);

        this.cur_mapDesign.groups.Add(mdu_group);
        groups.Add(mog);

        SelectObj(mog);
    }

    public void ReloadUnitGroup(MapDesignUnitGroup mdug, Vector3 pos)
    {
        ISLED_Obj_UnitGroup mog = CreateGO_UnitGroup(mdug, pos);

        groups.Add(mog);
    }

    /// <summary>
    /// Units in the group are kept and only lose their group link.
    /// </summary>
    public void RemoveUnitGroup(ISLED_Obj_UnitGroup obj)
    {
        this.groups.Remove(obj);

        foreach (var iu in obj.design_unitgroup.units)
        {
            iu.group = null;
        }

        cur_mapDesign.groups.Remove(obj.design_unitgroup);

        this.selected_obj.Remove(obj);

        Destroy(obj.gameObject);
    }

    private ISLED_Obj_Unit CreateGO_Unit(MapDesignUnit data, Vector3 pos)
    {
        ISLED_Obj_Unit iunit = GetGo_ISLED_Obj<ISLED_Obj_Unit>();

        iunit.transform.position = pos;
        iunit.Init(data);

        return iunit;
    }

    private ISLED_Obj_UnitGroup CreateGO_UnitGroup(MapDesignUnitGroup data, Vector3 pos)
    {
        ISLED_Obj_UnitGroup iunit = GetGo_ISLED_Obj<ISLED_Obj_UnitGroup>();

        iunit.transform.position = pos;
        iunit.Init(data);

        return iunit;
    }

    /// <summary>
    /// Builds an editor object from the "MAPED_OBJ" prefab under this transform and wires its text,
    /// sprite and child named "region"; the prefab must have that child or Find returns null.
    /// </summary>
    private T GetGo_ISLED_Obj<T>() where T : ISLED_Obj
    {
        GameObject ga = Instantiate(Resources.Load<GameObject>("MAPED_OBJ"), transform);

        T iobj = ga.AddComponent<T>();
        iobj.txt = ga.GetComponentInChildren<TMPro.TextMeshPro>();
        iobj.sr = ga.GetComponentInChildren<SpriteRenderer>();
        iobj.region_radius = ga.transform.Find("region").gameObject;

        return iobj;
    }

    #endregion UNITS

    #endregion OBJ FUNCTIONS

    #region OTHERS

    public void OnBtnSaveScreenShot()
    {
        StartCoroutine(proc_ScreenShot());
    }

    public GameObject FUI_GRID;
    public bool IS_CAPTURING_SCREENSHOT;

    /// <summary>
    /// Hides the editor UI and grid, centers the camera and sets its orthographic size to half the
    /// saved map height so the whole map height fits the view, then captures and restores the UI.
    /// </summary>
    private IEnumerator proc_ScreenShot()
    {
        ui.gameObject.SetActive(false);
        FUI_GRID.gameObject.SetActive(false);

        IS_CAPTURING_SCREENSHOT = true;

        Camera.main.transform.position = new Vector3(0, 0, -10);
        Camera.main.orthographicSize = cur_fileObject.map_size_y / 2;

        // Waits so the hidden UI and moved camera are drawn before the capture.
        yield return new WaitForSeconds(0.2f);

        // Saves a PNG at four times screen resolution, named after the map asset.
        ScreenCapture.CaptureScreenshot("SS_" + cur_fileObject.name + ".png", 4);

        yield return new WaitForSeconds(0.2f);

        ui.gameObject.SetActive(true);
        FUI_GRID.gameObject.SetActive(true);

        IS_CAPTURING_SCREENSHOT = false;
        yield break;
    }

    private SD_Level_Visual cur_level_visual;

    /// <summary>
    /// Dirty area of the current terrain stroke, built by DrawTerrain and used and reset by
    /// DrawTerrain_Update.
    /// </summary>
    private bool working_terrain_bounds_exist;
    private Bounds working_terrain_bounds;

    public void DrawTerrain_Update(TerrainOptionBase tex)
    {
        // The box is enlarged before rendering so tiles just outside the painted ones are drawn
        // again too.
        working_terrain_bounds.size += new Vector3(5, 5, 100);

        terrain_render.Render(tex, working_terrain_bounds);

        // Resetting the flag makes the next DrawTerrain start a new box.
        working_terrain_bounds_exist = false;
    }

    /// <summary>
    /// An empty name turns the visual off; a name that is not found leaves the current visual as it
    /// is.
    /// </summary>
    private void ReloadLevelVisual(string visual_name)
    {
        SingletonCMN<GlobalSD>.self.Touch();
        if (!string.IsNullOrEmpty(visual_name))
        {
            if (SD_Level_Visual.Has(visual_name, true))
            {
                ActiveVisual(SD_Level_Visual.dic[visual_name]);
            }
        }
        else
        {
            ActiveVisual(null);
        }
    }

    /// <summary>
    /// Removes the current visual first, then applies the new one's color table and weather and
    /// stores its name as the design's default_visual so it is saved with the map. Null only
    /// removes.
    /// </summary>
    public void ActiveVisual(SD_Level_Visual sdlv)
    {
        DeActiveCurVisual(true);

        if (sdlv == null)
            return;

        cur_level_visual = sdlv;

        Shader.SetGlobalFloat("_RainValue", 0);

        if (!string.IsNullOrEmpty(sdlv.color))
        {
            var tex = Resources.Load<Texture2D>(sdlv.color);
            if (tex != null)
            {
                self.amplify.LutTexture = tex;
                // Blend is one minus the strength: a color_strength of 0.7 gives 0.3.
                self.amplify.BlendAmount = 1f - sdlv.color_strength;
            }
        }

        foreach (var sdw in sdlv.weather)
        {
            if (!string.IsNullOrEmpty(sdw))
            {
                var weather_obj = Resources.Load<GameObject>(sdw);

                if (weather_obj)
                {
                    // Weather objects become camera children named after the visual, which is how
                    // DeActiveCurVisual finds and destroys them.
                    var weathero = GameObject.Instantiate(weather_obj, Camera.main.transform, false);
                    weathero.transform.localPosition = new Vector3(0, 0, 10);
                    weathero.name = sdlv.name;
                }
            }
        }

        cur_mapDesign.default_visual = sdlv.name;
    }

    /// <summary>
    /// Restores the "NORMAL" color table at blend 0.2 when reset_tex is set, destroys the weather
    /// objects of the current visual and clears the design's default_visual.
    /// </summary>
    public void DeActiveCurVisual(bool reset_tex = true)
    {
        if (cur_level_visual == null)
            return;

        if (reset_tex)
        {
            var tex = Resources.Load<Texture2D>("NORMAL");
            if (tex != null)
            {
                self.amplify.LutTexture = tex;
                self.amplify.BlendAmount = 0.2f;
            }
        }

        foreach (Transform t in Camera.main.transform)
        {
            if (t.name == cur_level_visual.name)
            {
                // Destroy takes effect at the end of the frame, so removing children while walking
                // the camera's transform does not break the loop.
                Destroy(t.gameObject);
            }
        }
        cur_level_visual = null;

        cur_mapDesign.default_visual = "";
    }

    #endregion OTHERS
}
