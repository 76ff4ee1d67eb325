/*
 * Loads a fixed list of sound files from a folder beside the game's data folder at run time and
 * installs each one found into the shared SFX library. LoadAll runs LoadAudioClip once per name,
 * one after another. LoadAudioClip prefers an .ogg file, falls back to .wav, reads the file
 * through a UnityWebRequest, wraps the clip in a Localized_AC and stores it in dic_ac under its
 * short name. After every name has been tried, DoFillAC copies the loaded entries into SFX.lib
 * fields and leaves a field unchanged when its clip did not load. Two extra helpers switch scenes
 * for testing, and progress and misses are appended to txt_log.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

/// <summary>
/// 读取外挂的音频
/// <br/>由于音频文件较大，因此不放在本地
/// </summary>
public class SCENE_LoadExtSound : MonoBehaviour
{
    public AudioSource ass;
    public TextMeshProUGUI txt_log;

    /// <summary>
    /// The path is relative to the parent of Application.dataPath, and the trailing slash is needed
    /// because file names are appended to it directly.
    /// </summary>
    string folder = "SFX_EXT/";

    /// <summary>
    /// Entries are only added and never cleared, and LoadAudioClip uses Add, which throws on an
    /// existing key, so LoadAll can run only once per instance without throwing.
    /// </summary>
    Dictionary<string, Localized_AC> dic_ac = new Dictionary<string, Localized_AC>();
    List<string> load_configure;

    #region 测试音乐关卡
    public void StartGame(){
        SceneManager.LoadScene("CONFIG_SEL");    
    }
    #endregion

    #region 测试小关
    /// <summary>
    /// The level name must be a key of SDBase&lt;SD_Level&gt;.dic and its stage a key of
    /// SDBase&lt;SD_Stage&gt;.dic, or the lookups throw KeyNotFoundException. The test campaign and
    /// STG.level_data are both assigned before the scene switch.
    /// </summary>
    public void TestLevel(string level)
    {
        CPScript cpscript = new CPScript();
        cpscript.InitAsTest();
        SingletonCMN<GlobalObject>.self.cur_compaign = cpscript;
        SD_Level level_sd = SDBase<SD_Level>.dic[level];
        LevelData _data = level_sd.GenLevelDataObj();
        SD_Stage stage = SDBase<SD_Stage>.dic[level_sd.stage];

        _data.Create(level_sd.name, stage, 0, 1, MapFlipStrategy.RANDOM);
        _data.cpscript = cpscript;
        _data.state = LevelDataState.NORMAL;
        STG.level_data = _data;
        SceneManager.LoadScene("STG");
    }
    #endregion

    public void StartLoadExtSound()
    {
        StartCoroutine(LoadAll());
    }

    IEnumerator LoadAll()
    {
        load_configure = new List<string>();
        load_configure.Add("ac_bd_start");
        load_configure.Add("ac_bd_end");
        load_configure.Add("ac_box_open");
        load_configure.Add("ac_cam_gamestart");
        load_configure.Add("ac_click");
        load_configure.Add("ac_click_error");
        load_configure.Add("ac_click_gamestart");
        load_configure.Add("ac_collect_res");
        load_configure.Add("ac_purchase");
        load_configure.Add("ac_stg_cmd");
        load_configure.Add("ac_ui_close");
        load_configure.Add("ac_ui_open");
        load_configure.Add("amb_barren");
        load_configure.Add("amb_lava");
        load_configure.Add("amb_machine");
        load_configure.Add("amb_ice");
        // Each yield waits for the nested load to finish, so files load in list order and the fill
        // step below starts only after every name has been tried.
        foreach (string rsp in load_configure)
        {
            yield return LoadAudioClip(rsp);
        }

        txt_log.text += "所有外部音频加载已经完成" + "\n";

        // 强制加载AudioManager
        SingletonCMN<SFX>.self.Touch();

        // Each name here must match an entry in load_configure; a name that failed to load leaves
        // its SFX.lib field as it was.
        DoFillAC(ref SFX.lib.building_start, "ac_bd_start");
        DoFillAC(ref SFX.lib.building_end, "ac_bd_end");
        DoFillAC(ref SFX.lib.ac_box_open, "ac_box_open");
        DoFillAC(ref SFX.lib.ac_cam_gamestart, "ac_cam_gamestart");
        DoFillAC(ref SFX.lib.ac_menu_click, "ac_click");
        DoFillAC(ref SFX.lib.ac_menu_click_error, "ac_click_error");
        DoFillAC(ref SFX.lib.ac_comfirm_long, "ac_click_gamestart");
        DoFillAC(ref SFX.lib.ac_pickable, "ac_collect_res");
        DoFillAC(ref SFX.lib.ac_purchase, "ac_purchase");
        DoFillAC(ref SFX.lib.ac_stg_cmd, "ac_stg_cmd");
        DoFillAC(ref SFX.lib.ac_panel_close, "ac_ui_close");
        DoFillAC(ref SFX.lib.ac_panel_open, "ac_ui_open");

        // The List indexer cannot grow the list, so ambs must already hold at least four entries
        // or these calls throw ArgumentOutOfRangeException.
        DoFillAC(ref SFX.lib.ambs, 0, "amb_barren");
        DoFillAC(ref SFX.lib.ambs, 1, "amb_lava");
        DoFillAC(ref SFX.lib.ambs, 2, "amb_machine");
        DoFillAC(ref SFX.lib.ambs, 3, "amb_ice");
    }

    /// <summary>
    /// The ref parameter lets this overwrite the caller's field directly; when the name is absent,
    /// the field is left untouched.
    /// </summary>
    void DoFillAC(ref Localized_AC ac, string name)
    {
        if (dic_ac.ContainsKey(name))
        {
            ac = dic_ac[name];
        }
    }

    /// <summary>
    /// Replaces an existing slot in the list by index, under the same absent-name rule as the
    /// single-field overload.
    /// </summary>
    void DoFillAC(ref List<Localized_AC> acs, int ind, string name)
    {
        if (dic_ac.ContainsKey(name))
        {
            acs[ind] = dic_ac[name];
        }
    }

    IEnumerator LoadAudioClip(string rel_path_short)
    {
        Debug.Log("try load:" + rel_path_short);

        // The last path segment is cut off, e.g. "/Game/App_Data" gives "/Game", then
        // "/Game/SFX_EXT/" as the folder.
        string dp = Application.dataPath;
        int tail_ind = dp.LastIndexOf('/');

        string rel_path = dp.Substring(0, tail_ind) + "/" + folder;
        // Records which extension was found so the request is decoded as OGGVORBIS or WAV.
        bool ogg_exist = true;
        string full_path = rel_path + rel_path_short + ".ogg";
        if (!System.IO.File.Exists(full_path))
        {
            ogg_exist = false;
            full_path = rel_path + rel_path_short + ".wav";
        }

        // When neither extension exists, the miss is logged and no entry is added.
        if (!System.IO.File.Exists(full_path))
        {
            txt_log.text += "未找到:" + rel_path_short + "\n";
            yield break;
        }
        // The using block disposes the request once the clip has been taken out of it.
        using (UnityWebRequest uwr = UnityWebRequestMultimedia.GetAudioClip(full_path, ogg_exist ? AudioType.OGGVORBIS : AudioType.WAV))
        {
            yield return uwr.SendWebRequest();
            // On a failed request the error is logged and no entry is added, so the matching
            // SFX.lib field keeps its default.
            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.LogError(uwr.error);
                yield break;
            }
            yield return null;

            txt_log.text += "已加载:" + full_path + "\n";

            AudioClip clip = DownloadHandlerAudioClip.GetContent(uwr);

            Localized_AC _ac = new Localized_AC();
            _ac.default_ac = clip;
            dic_ac.Add(rel_path_short, _ac);
        }
    }
}
