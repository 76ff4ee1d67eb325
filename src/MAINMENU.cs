/*
 * Main menu entry point that starts shared game services and the first screens. Awake registers
 * the static self, starts game data with a test config if not started yet, loads progress, plays
 * menu audio, fades in from black and shows the cover on the first visit in this run or the menu
 * afterwards. Login then starts the server connection, and real-name verification runs either at
 * once or only after a successful login event.
 */
using ChillyRoom.Common;
using ChillyRoom.RealName.Config;
using ChillyRoom.Services.Accounts.Sdk;
using ChillyRoom.Services.Core;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityRealName.Example;

/// <summary>
/// 主菜单主体：游戏初始化和权限管理
/// </summary>
public class MAINMENU : MonoBehaviour
{
    //*-------------------- 工具 ----------------------*//
    public static MAINMENU self;

    /// <summary>
    /// Static, so it outlives scene reloads: only the first main menu load in a run shows the cover
    /// window.
    /// </summary>
    public static bool visit_main_for_first_time = true;
    public static bool direct_start_cp_one = false; // 单机测试模式下直接进入第一关

    //*-------------------- 设置 ----------------------*//
    public UI_WINDOW p_cover;
    public UI_MAIN_Menu p_menu;
    public UI_MAIN_NEW_CP p_new_cp;

    public GameObject raw_video;
    public VideoListPlayer vp;

    public Image black_mask;

    UI_WINDOW cur_group;

    //*-------------------- 方法 ----------------------*//
    public void Awake()
    {
        self = this;

        IAPManager iapManager = SingletonCMN<IAPManager>.self;
        iapManager.Touch();

        if (!SingletonCMN<GlobalObject>.self.game_data_inited)
        {
            SingletonCMN<GlobalObject>.self.StartWithConfig(GameStartConfig.GetTestConfig());
        }

        SingletonCMN<GlobalObject>.self.LoadCP();

        SingletonCMN<SFX>.self.PlayBGM(SFX.lib.bgm_menu);
        SingletonCMN<SFX>.self.PlayAMB(null);

        // 渐入
        black_mask.DOFade(1, 0);
        // Mask is set opaque instantly, then tweened clear over one second.
        black_mask.DOFade(0, 1);

        StartCoroutine(proc_StartUp());

        if (visit_main_for_first_time)
        {
            visit_main_for_first_time = false;
            SwitchTo(p_cover);
        }
        else
        {
            SwitchTo(p_menu);
        }

        if (direct_start_cp_one)
        {
            p_menu.StartCoroutine(p_menu.proc_StartCP1());
            // Reset after starting so a later return to the menu behaves normally.
            direct_start_cp_one = false;
        }

        Login();
    }

    private void OnEnable()
    {
        // The cancel hotkey is bound while enabled and unbound on disable, so a disabled menu
        // never opens the pause popup.
        InputEventManager.BindClickEvent(SaveData_Key.HotKeys.CANCEL, OpenPopPauseMenu);
    }

    private void OnDisable()
    {
        InputEventManager.RemoveClickEvent(SaveData_Key.HotKeys.CANCEL, OpenPopPauseMenu);
    }

    IEnumerator proc_StartUp()
    {
        yield return new WaitForSeconds(1);
    }

    public void SwitchTo(UI_WINDOW target)
    {
        // The previous window is hidden before the new one shows, and each switch picks a random
        // video.
        if (cur_group != null) cur_group.Hide(true);

        cur_group = target;
        cur_group.Show(false);

        vp.PlayerRandom();
    }

    private void Update()
    {
        if (SingletonCMN<GlobalObject>.self.allow_debug)
        {
            //调出调试窗口
            if (Input.GetKeyDown(KeyCode.Backspace))
            {
                UIPOPUP_Debug win = SingletonCMN<UI_Manager>.self.GetWindow<UIPOPUP_Debug>("pop_debug");
                win.Show();
            }
        }
    }

    /// <summary>
    /// 登陆服务器，必须先进行登陆，再进行实名认证
    /// </summary>
    public void Login()
    {
        //经过Login初始化加载Service和RealName，如果只开启实名认证于此返回，否者等待登陆结果
        if (SingletonCMN<GlobalObject>.self.allow_server && !ChillyServerManager.self.inited)
        {
            // With the server on and not yet initialised, verification waits for the login event;
            // otherwise, when real-name is enabled, it runs at once.
            ChillyServerManager.self.Init(true);
            if (SingletonCMN<GlobalObject>.self.allow_realname)
            {
                SdkEvents.LoginResultAction += OnLogin;
            }
        }
        else if (SingletonCMN<GlobalObject>.self.allow_realname)
        {
            RealName();
        }
    }

    /// <summary>
    /// 登陆成功后进行实名认证
    /// </summary>
    /// <param name="result"></param>
    public void OnLogin(IResult<AccountSuccessResult, Failure<AccountFailResult>> result)
    {
        if (result.IsOk())
        {
            // The handler unsubscribes only on success, so it stays attached after a failed
            // result.
            SdkEvents.LoginResultAction -= OnLogin;
            RealName();
        }
    }

    /// <summary>
    /// 实名认证,必须先完成Login才能进行认证
    /// </summary>
    public void RealName()
    {
        // Guarded by IsInit so calls from both Login and OnLogin initialise only once.
        if (!RealNameProgram.IsInit)
        {
            if (SingletonCMN<GlobalObject>.self.allow_debug)
            {
                RealNameConfig.Config.OpenDebugWindow = true;
            }
            RealNameProgram.Instance.Init();
        }
    }

    public void OpenPopPauseMenu()
    {
        // Pause opens only when no window is stacked, so cancel while a popup is open does nothing
        // here.
        if (SingletonCMN<UI_Manager>.self.IsStackEmpty())
        {
            UI_MAIN_PAUSE mp = SingletonCMN<UI_Manager>.self.StackWindow<UI_MAIN_PAUSE>("pop_pause_main");
            mp.Show(true);
        }
    }
}
