/*
 * Loads every static-data table at startup from text assets under Resources, in the fixed sequence
 * LoadSD lists. Init runs the base setup and then LoadSD. Each Load call stores the asset path on
 * the table type, passes the asset text to SDManager.LoadFile2 for parsing, and appends the type
 * to list_sd.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using UnityEngine;

public class GlobalSD : SingletonCMN<GlobalSD>
{
    List<Type> list_sd = new List<Type>();

    protected override void Init()
    {
        base.Init();

        LoadSD();
    }

    public void LoadSD()
    {
        Debug.Log("========== Static Data ===========");

        // Clearing first lets LoadSD run again without listing a table type twice.
        list_sd.Clear();

        // Set before any table is parsed, so culture-sensitive number parsing on this thread reads
        // decimals the same way on every device locale.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

        // 顺序有关系 靠前的先载入
        Load<SD_Localization>("sd/localization");
        Load<SD_Common>("sd/common");
        Load<SD_Hero>("sd/hero");
        Load<SD_Tech>("sd/tech");
        Load<SD_Ach>("sd/ach");
        Load<SD_Cmd>("sd/cmd");
        Load<SD_Cmd_Up>("sd/cmd_up");
        Load<SD_Cmd_List>("sd/cmd_list");
        Load<SD_Skill>("sd/skill");
        Load<SD_UNIT>("sd/unit");
        Load<SD_Weapon>("sd/weapon");
        Load<SD_Model>("sd/model");
        Load<SD_Death>("sd/death");
        Load<SD_Effect>("sd/effect");
        Load<SD_Stage>("sd/stage");
        Load<SD_Chapter>("sd/chapter");
        Load<SD_Level>("sd/level");
        Load<SD_Mutation>("sd/mutation");
        Load<SD_Level_Action>("sd/level_action");
        Load<SD_Level_Visual>("sd/level_visual");
        Load<SD_Node>("sd/node");
        Load<SD_Hero_Menu>("sd/hero_menu");
        Load<SD_Hero_Menu_Item>("sd/hero_menu_item");
        Load<SD_Group>("sd/group");
        Load<SD_Planet_Env>("sd/planet_env");

        Debug.Log("===== Static Data end =====");
    }


    void Load<T>(string path) where T : SDBase, new()
    {
        Debug.Log("sd load " + path);
        SDBase<T>.path = path;
        // Resources.Load returns null when no asset exists at the path, so a missing table throws
        // here and its type is never recorded.
        SDManager.LoadFile2<T>(Resources.Load<TextAsset>(path).text);
        list_sd.Add(typeof(T));
    }
}
