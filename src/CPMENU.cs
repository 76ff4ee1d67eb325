/*
 * Drives the campaign map scene. Awake loads the current campaign from GlobalObject, or builds a
 * test campaign when none exists, then acts on the campaign's state. A fresh campaign gets an
 * intro camera zoom and fade, and a won level runs its result screen and hands out rewards one at
 * a time. A finished or failed campaign shows a completion sequence, clears the campaign file and
 * returns to MAIN. Static self and cpscript let other UI reach this controller and the campaign.
 * Button handlers cover pausing, the loading scene and reward fly-in, and two test routines jump
 * straight into an STG level.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CPMENU : MonoBehaviour
{
    public static CPMENU self;
    /// <summary>
    /// Reads the campaign from GlobalObject on every access, so it follows replacements and is null
    /// once a finished campaign has been cleared.
    /// </summary>
    public static CPScript cpscript { get { return SingletonCMN<GlobalObject>.self.cur_compaign;}}

    public LEVEL_SELECT_CONTAINER level_selector_chapter;
    public UI_CP_LevelInfo panel_levelinfo;
    public UI_CP_LEVEL_RESULT level_result;
    public UI_CP_Complete cp_complete;
    public GameObject top;
    public UI_FlyIcon fly_icon;
    public Image img_cover;
    public CP_MINIMAP_RENDER minimap_render;
    public MouseUIChecker mouseUIChecker;
    public TMP_FontAsset font_asset;

    // Init State
    public float cam_size_init = 5.5f;
    public float cam_size_final = 5f;
    /// <summary>
    /// True only during the intro zoom of a fresh campaign, set and cleared by proc_InitState.
    /// </summary>
    public bool init_state;

    void Awake()
    {
        // Clear Font
        font_asset.ClearFontAssetData();

        self = this;

        GlobalTerrain.InitTextList();
        Actor.InitObjectList();
        SingletonCMN<SFX>.self.PlayBGM(SFX.lib.bgm_cp);
        SingletonCMN<SFX>.self.PlayAMB(null);

        // Sync Data From GlobalObject
        SingletonCMN<GlobalObject>.self.Touch();
        // LoadCP fills cur_compaign from storage; it stays null when there is no campaign.
        SingletonCMN<GlobalObject>.self.LoadCP();

        // if there is no profile
        if (cpscript == null)
        {
            // With no campaign, for example when this scene is opened directly, start with the
            // test config and a test campaign so the map can still run.
            SingletonCMN<GlobalObject>.self.StartWithConfig(GameStartConfig.GetTestConfig());
            CPScript cp = new CPScript();
            SingletonCMN<GlobalObject>.self.cur_compaign = cp.InitAsTest();
        }

        Start_CP();
    }

    private void OnEnable()
    {
        // Bound here and removed in OnDisable, so Cancel opens the pause menu only while this
        // object is enabled, and re-enabling does not add a second handler.
        InputEventManager.BindClickEvent(SaveData_Key.HotKeys.CANCEL,OpenPopPauseMenu);
    }

    private void OnDisable()
    {
        InputEventManager.RemoveClickEvent(SaveData_Key.HotKeys.CANCEL, OpenPopPauseMenu);
    }

    void Start_CP()
    {
        // The camera is snapped to the final size first, so every state except INIT starts at it.
        Camera.main.DOOrthoSize(cam_size_final, 0);

        switch (cpscript.state)
        {
            case STG_CP_STATE.INIT:
                // INIT snaps to cam_size_init and tweens to cam_size_final over 2 s (5.5 to 5 with
                // the defaults). The cover fades out over the same 2 s, and init_state is held
                // true for that time.
                Camera.main.DOOrthoSize(cam_size_init, 0);
                Camera.main.DOOrthoSize(cam_size_final, 2);
                CoverOut(2f);
                StartCoroutine(proc_InitState(2f));
                level_selector_chapter.Render();
                break;
            case STG_CP_STATE.NORMAL:
                level_selector_chapter.Render();
                break;
            case STG_CP_STATE.LEVEL_WIN:
                // Levels flagged skip_reward bypass both the result screen and the reward queue.
                if (cpscript.cp_logic.cur_level.skip_reward)
                {
                    OnLevelRewardComplete();
                }
                else
                {
                    level_result.Show(cpscript.cp_logic.cur_level);
                    level_result.callback=OnLevelSummaryComplete;
                }
                break;
            case STG_CP_STATE.CP_FAILED:
                DoCompleteCP();
                break;
            case STG_CP_STATE.CP_WIN:
                DoCompleteCP();
                break;
        }
    }

    IEnumerator proc_InitState(float timer)
    {
        init_state = true;
        yield return new WaitForSeconds(timer);
        init_state = false;
    }

    public void OnLevelSummaryComplete()
    {
        Debug.Log("final_level_rewards" + cpscript.cp_logic.cur_level.final_level_rewards.Count);
        foreach (var item in cpscript.cp_logic.cur_level.final_level_rewards)
        {
            Debug.Log("item: " + item.res_type);
        }
        CheckIfAnyRewardLeft();
    }

    void CheckIfAnyRewardLeft()
    {
        // Takes the first reward off the list before redeeming it, and passes itself as the
        // completion callback, so rewards are shown one after another. With three rewards, it runs
        // three times through the UI and a fourth time to finish with OnLevelRewardComplete. A
        // redeemed reward is already gone from the list if this runs again.
        if (cpscript.cp_logic.cur_level.final_level_rewards.Count > 0)
        {
            Item item = cpscript.cp_logic.cur_level.final_level_rewards[0];
            cpscript.cp_logic.cur_level.final_level_rewards.RemoveAt(0);
            cpscript.RedeamRewardWithUI(item,CheckIfAnyRewardLeft);
        }
        else
        {
            OnLevelRewardComplete();
        }
    }

    void OnLevelRewardComplete()
    {
        // Records the level as complete before redrawing, so the selector shows the new progress
        // and IsCPCompleted sees it.
        cpscript.CompleteLevel(cpscript.cp_logic.cur_level);
        level_selector_chapter.Render();

        if (cpscript.cp_logic.IsCPCompleted()) DoCompleteCP();
        else
        {
            level_selector_chapter.chapter_renderer.OnLevelComplete();
            // The state is set to NORMAL before Save_CP, so reopening the map after a quit takes
            // the NORMAL branch of Start_CP instead of replaying LEVEL_WIN.
            cpscript.state = STG_CP_STATE.NORMAL;
            // for quit immediately after rewarding
            SingletonCMN<GlobalObject>.self.Save_Main();
            SingletonCMN<GlobalObject>.self.Save_CP();
        }
    }

    /// <summary>
    /// Besides the debug hotkey, turns the skybox each frame by writing Time.time * 0.4 into its
    /// _Rotation property, for example 360 after 900 seconds. Scenes without a skybox are skipped.
    /// </summary>
    void Update()
    {
        // The debug popup opens on Backspace only when the started config allowed debug.
        if (SingletonCMN<GlobalObject>.self.allow_debug)
        {
            if (Input.GetKeyDown(KeyCode.Backspace))
            {
                SingletonCMN<UI_Manager>.self.GetWindow<UIPOPUP_Debug>("pop_debug", false).Show();
            }
        }

        // animate environment
        if (RenderSettings.skybox != null)
            RenderSettings.skybox.SetFloat("_Rotation", Time.time * 0.4f);
    }

    public void OpenPopPauseMenu()
    {
        // Cancel opens the pause menu only when no other window is stacked; the pause button below
        // opens it unconditionally.
        if (SingletonCMN<UI_Manager>.self.IsStackEmpty())
        {
            UI_CP_POP_PAUSE pop_men = SingletonCMN<UI_Manager>.self.StackWindow<UI_CP_POP_PAUSE>("pop_pause_cp");
            pop_men.Show();
        }
    }

    // save completed cp progress, and return to main, show popup maybe
    public void DoCompleteCP()
    {
        // Completion runs as a coroutine because the non-tutorial path waits on a screen fade.
        StartCoroutine(CompleteCompaign());
    }

    IEnumerator CompleteCompaign()
    {
        panel_levelinfo.gameObject.SetActive(false);

        cpscript.OnCPComplete();
        // The tutorial chapter is finished differently: the campaign is cleared at once and the
        // popup offers chapter one. Its button sets MAINMENU.direct_start_cp_one after LoadScene,
        // which still works because the scene switches only at the next frame; closing the popup
        // just returns to MAIN.
        if (cpscript.cp_logic.sd_chapter.name == "TUT")
        {
            SingletonCMN<GlobalObject>.self.Save_Main();

            SingletonCMN<GlobalObject>.self.cur_compaign = null;
            SingletonCMN<GlobalObject>.self.RemoveCPFile();
            SingletonCMN<UI_Manager>.self.popup_general.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "text_tutorial_complete"));
            SingletonCMN<UI_Manager>.self.popup_general.SetButton1(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "btn_start_chapter_one"),()=>
            {
                SceneManager.LoadScene("MAIN");
                MAINMENU.direct_start_cp_one = true;
            });
            SingletonCMN<UI_Manager>.self.popup_general.callback = () => {
                SceneManager.LoadScene("MAIN");
            };
        }
        else
        {
            StartCoroutine(DoCPComplete());
        }
        yield return null;
    }

    IEnumerator DoCPComplete()
    {
        SingletonCMN<TAManager>.self.UpdateUserChapterInfo();

        // Fades to black over 1 s, waits that long, then fades back in over 0.5 s with the
        // completion panel shown.
        CoverBlack(1);
        yield return new WaitForSeconds(1);
        CoverOut(0.5f);

        cp_complete.callback_confirm = OnCPCompleteConfirm;
        cp_complete.Show();
    }

    void OnCPCompleteConfirm()
    {
        // clear the campaign and return to main
        SingletonCMN<GlobalObject>.self.Save_Main();
        // Main progress is saved first, then the campaign reference and its file are dropped, so
        // MAIN starts with no active campaign.
        SingletonCMN<GlobalObject>.self.cur_compaign = null;
        SingletonCMN<GlobalObject>.self.RemoveCPFile();

        SceneManager.LoadScene("MAIN");
    }

    #region ScreenEffect
    void CoverBlack(float time)
    {
        // A zero-length tween sets the start alpha at once, so the fade always runs from clear to
        // opaque, even if another fade was under way.
        img_cover.DOFade(0, 0);
        img_cover.DOFade(1, time);
    }

    void CoverOut(float time)
    {
        img_cover.DOFade(1, 0);
        img_cover.DOFade(0, time);
    }
    #endregion

    #region Button Actions
    public void StartLoading()
    {
        // The LOADING scene is loaded additively on first use and reused through its static self
        // afterwards.
        if (SCENE_Loading.self == null)
        {
            StartCoroutine(proc_Loading0());
        }
        else
        {
            SCENE_Loading.self.Show();
            SCENE_Loading.self.StartLoading();
        }
    }

    IEnumerator proc_Loading0()
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("LOADING", LoadSceneMode.Additive);
        // Polls once per frame until the additive load finishes, after which SCENE_Loading.self is
        // used.
        while (!asyncLoad.isDone) { yield return null; }
        SCENE_Loading.self.Show();
        SCENE_Loading.self.StartLoading();
    }

    public void OnBtn_Pause()
    {
        SingletonCMN<SFX>.self.Play(SFX.lib.ac_panel_open, SoundChannel.UI);
        UI_CP_POP_PAUSE pop_men = SingletonCMN<UI_Manager>.self.StackWindow<UI_CP_POP_PAUSE>("pop_pause_cp");
        pop_men.Show();
    }

    public void RedeemRewardWithFly(Item item, Vector3 from,System.Action callback)
    {
        // Items with a fly icon are granted only when the animation ends; others are granted at
        // once. The callback runs after the grant in both paths, which lets callers such as the
        // reward queue chain their next step.
        if (item.ShouldFlyIcon())
        {
            self.fly_icon.DoFlyIcon(item, from, () => {
                cpscript.AcquireReward(item);
                callback?.Invoke();
            });
        }
        else
        {
            cpscript.AcquireReward(item);
            callback?.Invoke();
        }
    }

    #endregion

    #region For Test
    /// <summary>
    /// Builds a test campaign and a level from TEST_LEVEL on the named map with a random flip. It
    /// hands the level to STG through the static STG.level_data and loads the STG scene; game data
    /// is started with the test config only if not yet initialised.
    /// </summary>
    void TestMap(string map_name)
    {
        SingletonCMN<GlobalObject>.self.Touch();
        if (!SingletonCMN<GlobalObject>.self.game_data_inited) SingletonCMN<GlobalObject>.self.StartWithConfig(GameStartConfig.GetTestConfig());
        CPScript cp = new CPScript();
        SingletonCMN<GlobalObject>.self.cur_compaign = cp.InitAsTest();

        SD_Level sd_Level_test = SDBase<SD_Level>.dic["TEST_LEVEL"];
        LevelData data = sd_Level_test.GenLevelDataObj();
        LevelConfigeration lvConf=new LevelConfigeration();
        lvConf.sd_level = SDBase<SD_Level>.dic[sd_Level_test.name];
        lvConf.map_name = map_name;
        lvConf.map_flip = MapFlipStrategy.RANDOM;
        data.Create(lvConf);
        STG.level_data = data;
        STG.level_data.cpscript = cp;
        SceneManager.LoadScene("STG");
    }

    /// <summary>
    /// Same as TestMap, but uses the TEST_BOSS level on the FINAL1 map.
    /// </summary>
    void TestBoss()
    {
        SingletonCMN<GlobalObject>.self.Touch();
        if (!SingletonCMN<GlobalObject>.self.game_data_inited) SingletonCMN<GlobalObject>.self.StartWithConfig(GameStartConfig.GetTestConfig());
        CPScript cp = new CPScript();
        SingletonCMN<GlobalObject>.self.cur_compaign = cp.InitAsTest();
        SD_Level sd_Level_test = SDBase<SD_Level>.dic["TEST_BOSS"];
        LevelData data = sd_Level_test.GenLevelDataObj();

        LevelConfigeration lvConf = new LevelConfigeration();
        lvConf.sd_level = SDBase<SD_Level>.dic[sd_Level_test.name];
        lvConf.map_name = "FINAL1";
        lvConf.map_flip = MapFlipStrategy.RANDOM;
        data.Create(lvConf);
        STG.level_data = data;
        STG.level_data.cpscript = cp;
        SceneManager.LoadScene("STG");
    }

    #endregion
}
