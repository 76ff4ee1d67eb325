/*
 * Keeps the game's global state and its persistence: the main save, the settings and the current
 * campaign. Init wakes other singletons, notes whether a main save file exists, and loads or
 * defaults the settings. StartWithConfig then builds or loads main according to a GameStartConfig,
 * applies settings, writes the main save and initialises ach_controller. Every save is a DynOb
 * turned to text in a .txt file under Application.dataPath, and every load parses it back, falling
 * back to fresh or empty data on error. Debug helpers build a campaign and level by hand and pass
 * them to the STG scene through STG.level_data.
 */
using UnityEngine;
using UnityEngine.AI;
using System;
using System.IO;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.Video;
using Steamworks;
using Newtonsoft.Json;
using DG.Tweening;


/// <summary>
/// Because this is a struct, StartWithConfig's edits to use_new_fake_id and purchased change only
/// its own copy, never the caller's config.
/// </summary>
[System.Serializable]
public struct GameStartConfig
{
    public StartMode mode;
    public TARGET_CHANNEL channel;
    public bool allow_debug;
    public bool allow_server;
    public bool allow_realname;
    public bool use_new_fake_id;
    public string new_fake_id;
    public bool purchased;

    /// <summary>
    /// NONE has no case in StartWithConfig, so that mode neither creates nor loads main before
    /// settings are applied and main is saved.
    /// </summary>
    public enum StartMode
    {
        NONE,//禁用
        LOAD,//转载
        NEW1,//空档期
        NEW2,//开启战役
        NEW3,//开启战役+解锁全部英雄
        NEW4,//开启战役+解锁全部英雄,成就,技能
    }

    /// <summary>
    /// Used by StartStandardLevel when no game has started yet. Fields it leaves unset keep their
    /// defaults, so the server, realname and fake-id options are all off.
    /// </summary>
    public static GameStartConfig GetTestConfig()
    {
        GameStartConfig tc = new GameStartConfig();
        tc.mode = StartMode.NEW3;
        tc.allow_debug = true;
        tc.purchased = true;
        tc.channel = TARGET_CHANNEL.GooglePlay;
        return tc;
    }
    /// <summary>
    /// Starts from LOAD with every flag off, then enables flags by channel; unlisted channels keep
    /// all three off. Example: Domestic_Channels yields allow_server and allow_realname true with
    /// purchased false.
    /// </summary>
    public static GameStartConfig GenWithChannel(TARGET_CHANNEL channel)
    {
        GameStartConfig tc = new GameStartConfig();
        tc.mode = StartMode.LOAD;
        tc.channel = channel;
        tc.allow_debug = false;
        tc.use_new_fake_id = false;
        tc.new_fake_id = "";
        tc.allow_server = false;
        tc.allow_realname = false;
        tc.purchased = false;
        switch (channel)
        {
            case TARGET_CHANNEL.Steam:
                tc.purchased = true;
                break;
            case TARGET_CHANNEL.IOS_CN:
                tc.allow_realname = true;
                break;
            case TARGET_CHANNEL.Domestic_Channels:
                tc.allow_server = true;
                tc.allow_realname = true;
                break;
        }
        return tc;
    }
}


public class GlobalObject : SingletonCMN<GlobalObject>
{
    /// <summary>
    /// These are base names only. The file helpers join Application.dataPath, a slash, the name and
    /// .txt, so this one becomes SAVE_MAIN.txt in that folder.
    /// </summary>
    private static string FILE_NAME_MAIN = "SAVE_MAIN";
    private static string FILE_NAME_CP = "SAVE_CP";
    private static string FILE_NAME_SETTING = "SAVE_SETTING";

    [DontSave]
    public bool main_save_file_found;
    [DontSave]
    public bool game_data_inited;//游戏启动前不会被初始化

    [DontSave]
    public TARGET_CHANNEL target_channel;
    [DontSave]
    public bool allow_server;
    [DontSave]
    public bool allow_realname;

    [MustSave]
    public SaveData_Main main;
    [MustSave]
    public SaveData_Setting settings;
    [MustSave]
    public CPScript cur_compaign;
    public bool allow_debug;
    public bool dev_mode;
    #region 系统属性方法

    /// <summary>
    /// Wakes the other singletons and static lists first, then records whether a main save exists
    /// and fills settings. main itself is not read here.
    /// </summary>
    protected override void Init()
    {
        base.Init();
        // Turns off automatic syncing of Transform changes into 2D physics, so moved objects reach
        // Physics2D only at its own sync or on an explicit Physics2D.SyncTransforms call.
        Physics2D.autoSyncTransforms = false;
        GlobalSD.self.Touch();

        MapManager.self.Touch();
        Actor.InitObjectList();
        GlobalTerrain.InitTextList();
        SFX.self.Touch();
        InputEventManager.Touch();


        // Only records whether the file is present. StartWithConfig reads this in LOAD mode to
        // choose between loading and starting a fresh save.
        main_save_file_found = ExistFile(FILE_NAME_MAIN);
        settings = new SaveData_Setting();
        string settings_save_content = "";
        // A missing file and a file that fails to parse in LoadData_Setting both end with
        // settings.Init defaults.
        if (TryLoadFile(FILE_NAME_SETTING, out settings_save_content))
        {
            LoadData_Setting(settings_save_content);
        }
        else
        {
            settings.Init();
        }
        SD_Cmd.ReportIcon();
    }

    /// <summary>
    /// Copies the config flags, then fills main by mode. ApplySetting, Save_Main and
    /// ach_controller.Init then run for every mode, so main is written to disk at once.
    /// </summary>
    public void StartWithConfig(GameStartConfig config_)
    {
        game_data_inited = true;
        allow_debug = config_.allow_debug;
        allow_server = config_.allow_server;
        allow_realname = config_.allow_realname;
        dev_mode = allow_debug;
        target_channel = config_.channel;

        // Without debug, any requested fake id is dropped, so every TA_RegLogin call below gets
        // false for it.
        if (!allow_debug)
        {
            config_.use_new_fake_id = false;
        }
        switch (config_.mode)
        {
            case GameStartConfig.StartMode.LOAD:
                // With no main file, LOAD falls through to NEW1. On Steam, purchased is forced
                // true first, so the new save gets game_purchased true.
                if (!main_save_file_found)
                {
                    //当steam渠道找不到自己存档时会出现的情况
                    if (target_channel == TARGET_CHANNEL.Steam)
                    {
                        config_.purchased = true;//已购买，走新存档流程
                    }
                    goto case GameStartConfig.StartMode.NEW1;
                }
                // LoadMain's result is not checked here. The file was seen at Init, and a parse
                // failure inside LoadData_Main already swaps in a new main.
                LoadMain();
                //开始Session
                main.TA_RegLogin(config_.use_new_fake_id, config_.new_fake_id);
                break;
            // Builds a fresh save with only the HARDCORE hero and the TUT chapter unlocked. It
            // always logs in without a fake id and deletes the campaign file, so LoadCP finds
            // nothing afterward.
            case GameStartConfig.StartMode.NEW1:
                main = new SaveData_Main();
                main.InitAsNew();

                main.game_purchased = config_.purchased;
                main.TA_RegLogin(false, null);

                AcquireData_Hero("HARDCORE").Unlock();
                AcquireData_CHAPTER("TUT").Unlock();

                RemoveFile(FILE_NAME_CP);
                break;
            // Like NEW1, but records two tutorial levels done, marks TUT completed, unlocks BARREN
            // and honours the fake-id option.
            case GameStartConfig.StartMode.NEW2:
                main = new SaveData_Main();
                main.InitAsNew();

                main.game_purchased = config_.purchased;
                main.TA_RegLogin(config_.use_new_fake_id, config_.new_fake_id);
                main.tut_completed_levels = 2;

                AcquireData_Hero("HARDCORE").Unlock();
                AcquireData_CHAPTER("TUT").Unlock();
                AcquireData_CHAPTER("TUT").completed = true;
                AcquireData_CHAPTER("BARREN").Unlock();

                RemoveFile(FILE_NAME_CP);
                break;
            // Unlocks each hero whose hide flag is false at level 5, and marks each chapter with
            // weight above 0 as unlocked and completed with max_diff_completed 0. Other heroes and
            // chapters are not touched by these loops.
            case GameStartConfig.StartMode.NEW3:
                main = new SaveData_Main();
                main.InitAsNew();

                main.game_purchased = config_.purchased;
                main.TA_RegLogin(config_.use_new_fake_id, config_.new_fake_id);
                main.tut_completed_levels = 2;
                foreach (SD_Hero item in SDBase<SD_Hero>.dic.Values)
                {
                    if (!item.hide)
                    {
                        var data = AcquireData_Hero(item.name);
                        data.Unlock();
                        data.hero_level = 5;
                    }
                }
                foreach (SD_Chapter item in SDBase<SD_Chapter>.dic.Values)
                {
                    if (item.weight > 0)
                    {
                        var data = self.AcquireData_CHAPTER(item.name);
                        data.Unlock();
                        data.completed = true;
                        data.max_diff_completed = 0;
                    }
                }
                RemoveFile(FILE_NAME_CP);
                break;

            // Same as NEW3, but heroes reach level 30 and get every tech whose hero field equals
            // their name. Chapters get max_diff_completed 2, and every achievement is marked
            // completed.
            case GameStartConfig.StartMode.NEW4:
                main = new SaveData_Main();
                main.InitAsNew();
                main.game_purchased = config_.purchased;
                main.TA_RegLogin(config_.use_new_fake_id, config_.new_fake_id);
                main.tut_completed_levels = 2;
                foreach (var item in SDBase<SD_Hero>.dic.Values)
                {
                    if (!item.hide)
                    {
                        var data = AcquireData_Hero(item.name);
                        data.Unlock();
                        data.hero_level = 30;
                        foreach (var tech in SDBase<SD_Tech>.dic.Values)
                        {
                            if (tech.hero == item.name)
                            {
                                data.obtained_techs.Add(tech.name);
                            }
                        }
                    }
                }
                foreach (SD_Chapter item in SDBase<SD_Chapter>.dic.Values)
                {
                    if (item.weight > 0)
                    {
                        var data = self.AcquireData_CHAPTER(item.name);
                        data.Unlock();
                        data.completed = true;
                        data.max_diff_completed = 2;
                    }

                }
                
                foreach (var item in SDBase<SD_Ach>.dic.Values)
                {
                    var data = GlobalObject.self.AcquireData_ACH(item.name);
                    data.completed = true;
                }
                RemoveFile(FILE_NAME_CP);
                break;
        }
        settings.ApplySetting();

        // In LOAD mode this rewrites the file that was just read, with a new save_time.
        Save_Main();
        ach_controller.Init();
    }
    #endregion
    #region 通用存储方法
    private bool ExistFile(string filename)
    {
        return ExistFile_StandAlone(filename);
    }
    private bool ExistFile_PlayerPrefs(string filename)
    {
        if (PlayerPrefs.HasKey(filename))
        {
            return true;
        }
        return false;
    }
    private bool ExistFile_StandAlone(string filename)
    {
        string target_path = Application.dataPath + "/" + filename + ".txt";
        return File.Exists(target_path);
    }
    //给定一个通用的存储文件名，读取路径
    private bool ReadFile(out string content, string filename)
    {
        return ReadFile_StandAlone(out content, filename);
    }
    private bool ReadFile_PlayerPrefs(out string content, string filename)
    {
        if (PlayerPrefs.HasKey(filename))
        {
            content = PlayerPrefs.GetString(filename);
            return true;
        }
        content = "";
        return false;
    }
    /// <summary>
    /// When the file is absent, this returns false with content set to an empty string, so callers
    /// never receive a null string.
    /// </summary>
    private bool ReadFile_StandAlone(out string content, string filename)
    {
        string target_path = Application.dataPath + "/" + filename + ".txt";
        if (File.Exists(target_path))
        {
            StreamReader sr = new StreamReader(target_path);
            content = sr.ReadToEnd();
            sr.Close();
            return true;
        }
        else
        {
            content = "";
            return false;
        }
    }
    private void WriteFile(string content, string filename)
    {
        WriteFile_StandAlone(content, filename);
    }

    private void WriteFile_PlayerPrefs(string content, string filaname)
    {
        PlayerPrefs.SetString(filaname, content);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Passing false for append replaces any existing file instead of adding to it, and WriteLine
    /// ends the content with a line break.
    /// </summary>
    private void WriteFile_StandAlone(string content, string filaname)
    {
        string target_path = Application.dataPath + "/" + filaname + ".txt";
        Debug.Log("path:" + target_path);

        StreamWriter sw = new StreamWriter(target_path, false);
        sw.WriteLine(content);
        sw.Close();
    }

    public void RemoveFile(string filename)
    {
        RemoveFile_StandAlone(filename);
    }
    private void RemoveFile_PlayerPrefs(string filaname)
    {
        PlayerPrefs.DeleteKey(filaname);
        PlayerPrefs.Save();
    }
    private void RemoveFile_StandAlone(string filaname)
    {
        File.Delete(Application.dataPath + "/" + filaname + ".txt");
    }

    /// <summary>
    /// 输入文件名不用带后缀名
    /// </summary>
    public bool TryLoadFile(string filename, out string file_content)
    {
        return ReadFile(out file_content, filename);
    }

    /// <summary>
    /// 保存当前玩家数据
    /// </summary>
    public void Save_Main()
    {
        // The root holds a local-time save_time string and the main object under the main key.
        // LoadData_Main reads back only the main key.
        DynOb total_save = new DynOb();
        total_save.SetKey("save_time", DateTime.Now.ToString());
        total_save.SetKey("main", main.SaveOb());

        string save_content = total_save.ToString();
        WriteFile(save_content, FILE_NAME_MAIN);
    }

    public void Save_CP()
    {
        // Writes nothing when there is no campaign or its cp_logic says it cannot be saved, so any
        // older campaign file stays as it was.
        if (cur_compaign != null && cur_compaign.cp_logic.CanSaveCP())
        {
            DynOb save_ob = new DynOb();
            if (cur_compaign != null)
            {
                DynOb cp_ob = cur_compaign.SaveOb();
                save_ob.SetKey("cp", cp_ob);
            }

            string save_content = save_ob.ToString();
            WriteFile(save_content, FILE_NAME_CP);
        }

    }

    public void Save_Setting()
    {
        // Settings are stored as the bare DynOb with no wrapper key, matching LoadData_Setting,
        // which passes the parsed root straight to LoadOb.
        string save_content = settings.SaveOb().ToString();
        WriteFile(save_content, FILE_NAME_SETTING);
    }

    /// <summary>
    /// 读取玩家数据
    /// </summary>
    public bool LoadMain()
    {
        string save_content = "";
        bool loaded = TryLoadFile(FILE_NAME_MAIN, out save_content);
        if (loaded)
        {
            LoadData_Main(save_content);
        }
        return loaded;
    }
    public void LoadData_Main(string save_content)
    {
        // main is replaced before parsing, so a failed load never keeps the previous data.
        main = new SaveData_Main();
        try
        {
            DynOb save_ob = (DynOb)DynObParser.ParseValueString(save_content);
            main.LoadOb(save_ob.GetKey_Obj("main"));
        }
        catch
        {
            // Any parse or load error shows a popup, resets main as new and takes game_purchased
            // from GenWithChannel for the current channel; for example, Steam gives true and every
            // other channel gives false.
            SingletonCMN<UI_Manager>.self.popup_general.Show("SaveFile Error! Created a new data.", false);
            main.InitAsNew();
            var tom = GameStartConfig.GenWithChannel(CONFIG_SEL.self.target_channel);
            main.game_purchased = tom.purchased;
            return;
        }
    }

    public void LoadCP()
    {
        string save_content = "";
        if (TryLoadFile(FILE_NAME_CP, out save_content))
        {
            LoadData_CP(save_content);
        }
    }
    public void LoadData_CP(string save_content)
    {
        try
        {
            DynOb save_ob = (DynOb)DynObParser.ParseValueString(save_content);
            // Cleared only after the text parses. A parse exception reaches the catch, which
            // clears it too, so no path keeps the old campaign; a file without a cp key loads as
            // no campaign.
            cur_compaign = null;

            DynOb cp_ob = null;
            if (save_ob.HasKey("cp"))
            {
                cp_ob = save_ob.GetKey_Obj("cp");
                cur_compaign = new CPScript();
                cur_compaign.LoadOb(cp_ob);
            }
        }
        catch
        {
            cur_compaign = null;
            Debug.LogError("CP File Error!");
        }
    }


    /// <summary>
    /// 读取设置数据
    /// </summary>
    public void LoadData_Setting(string save_content)
    {
        // Settings are replaced before parsing. On failure, Init fills defaults without any
        // message, unlike the main save.
        settings = new SaveData_Setting();
        try
        {
            DynOb save_ob = (DynOb)DynObParser.ParseValueString(save_content);
            settings.LoadOb(save_ob);
        }
        catch
        {
            settings.Init();
            return;
        }
    }

    public void RemoveCPFile()
    {
        RemoveFile(FILE_NAME_CP);
    }
    #endregion
    #region 数据通用方法

    /// <summary>
    /// 添加一个 hero存档数据，在存档中不存在时 
    /// </summary>
    public SaveData_Hero AcquireData_Hero(string sd_name)
    {
        // Get-or-create keyed by name: a repeated call returns the same stored object, so edits
        // made on it land in main. main must be set first, and the chapter and achievement
        // versions below work the same way.
        if (!main.dic_hero.ContainsKey(sd_name))
        {
            main.dic_hero.Add(sd_name, new SaveData_Hero
            {
                sd_name = sd_name
            });
        }
        return main.dic_hero[sd_name];
    }

    /// <summary>
    /// 添加一个 成绩数据，在存档中不存在时 
    /// </summary>
    public SaveData_ACH AcquireData_ACH(string sd_name)
    {
        if (!main.dic_ach.ContainsKey(sd_name))
        {
            main.dic_ach.Add(sd_name, new SaveData_ACH
            {
                sd_name = sd_name
            });
        }
        return main.dic_ach[sd_name];
    }

    /// <summary>
    /// 添加一个 chapter存档数据，在存档中不存在时 
    /// </summary>
    public SaveData_Chapter AcquireData_CHAPTER(string sd_name)
    {
        if (!main.dic_chapter.ContainsKey(sd_name))
        {
            main.dic_chapter.Add(sd_name, new SaveData_Chapter
            {
                sd_name = sd_name
            });
        }
        return main.dic_chapter[sd_name];
    }
    #endregion
    #region 游戏流程方法
    #region DEBUG
    public void DebugCPInstantVictory()
    {
        if (cur_compaign != null)
        {
            // SceneManager.LoadScene completes only later in the frame, so DoCompleteCP runs
            // before the CPMENU scene has finished loading.
            cur_compaign.state = STG_CP_STATE.CP_WIN;
            SceneManager.LoadScene("CPMENU");
            CPMENU.self.DoCompleteCP();
        }
    }
    public void StartStandardLevel()
    {
        //初始化启动
        GlobalObject.self.Touch();
        // When no game has started, this starts one with the test config, which creates a NEW3
        // save, writes it and deletes the campaign file.
        if (!GlobalObject.self.game_data_inited)
        {
            GlobalObject.self.StartWithConfig(GameStartConfig.GetTestConfig());
        }

        CPScript cp = new CPScript();
        cp.InitAsTest();

        var level_sd = SDBase<SD_Level>.dic["FIXED_ASSAULT"];
        LevelConfigeration con = new LevelConfigeration();
        con.sd_level = SDBase<SD_Level>.dic[level_sd.name];
        con.map_name = "STANDARD_1";
        con.map_flip = MapFlipStrategy.NONE;
        con.stage = SDBase<SD_Stage>.dic["BARREN"];
        LevelData level = con.sd_level.GenLevelDataObj();
        level.Create(con);

        //启动游戏流程
        GlobalObject.self.cur_compaign = cp;
        // STG.level_data is set before LoadScene, so the STG scene can read the level and its
        // campaign when it loads.
        STG.level_data = level;
        STG.level_data.cpscript = cp;
        SceneManager.LoadScene("STG");
    }
    public void TestLevel(string stage, string level, string map, int stage_ind, int diff_ind, int map_flip, string extra_params, bool demo_easy = false, string mutation = "")
    {
        CPScript cp = new CPScript();
        // The campaign uses the HARDCORE hero and the TEST chapter at diff_ind. Unlike
        // StartStandardLevel, this neither sets cur_compaign nor checks that a game has started.
        cp.Init(SDBase<SD_Hero>.dic["HARDCORE"], SDBase<SD_Chapter>.dic["TEST"], diff_ind);

        SD_Level level_sd = SDBase<SD_Level>.dic[level];
        LevelData level_init = level_sd.GenLevelDataObj();
        LevelConfigeration con = new LevelConfigeration();
        con.cp_diff = 1;
        con.stage = SDBase<SD_Stage>.dic[stage];
        con.relative_diff = 1;
        con.sd_level = level_sd;
        con.map_name = map;
        con.map_flip = (MapFlipStrategy)map_flip;
        level_init.Create(con);
        level_init.cpscript = cp;


        // An empty string skips the lookup, and a name for which Has returns false is skipped
        // without a message.
        if (mutation != "")
        {
            if (SDBase<SD_Mutation>.Has(mutation, true))
            {
                level_init.AddMutationTerm(SDBase<SD_Mutation>.dic[mutation]);
            }
        }

        //赋值给关卡
        STG.level_data = level_init;
        SceneManager.LoadScene("STG");
    }
    public void TestLevel_SingleLevel()
    {
        TestLevel("BARREN", "ASSAULT_NORMAL", "BARREN_NEW2", 0, 0, 0, "T_MARINE=T_FORTRESS=T_SHOCK_BALL=B_BUNKER=B_ROCKET=S_BOMBARD=S_SHOCK_FIELD", true, "");//磁场型攻城
    }
    #endregion
    #endregion

    #region 游戏状态
    //游戏进行过程中的磁盘数据(不会存储到文件，因为是短期数据，进入开局菜单界面则重置)
    [DontSave]
    public AchievementController ach_controller = new AchievementController();


    #endregion
}
