/*
 * Runs the start-up selection screen. On the Steam channel, Awake first checks how the game was
 * launched and initializes the Steam API. Start verifies the signature, loads the main save and
 * builds one button per start mode. With silent_select, it builds a config for target_channel and
 * goes straight to the MAIN scene; when no save exists, some channels first pass through a
 * privacy-policy step. Otherwise each button stores its mode in selected_config and opens the load
 * or new-game panel, which finishes the start. The static self lets those panels reach loading and
 * target_channel.
 */
using Steamworks;
using UnityEngine;
using System;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityCommon.Util;

using UnityRealName.UI;

using Debug = UnityEngine.Debug;

/// <summary>
/// Distribution targets. GameStartConfig.GenWithChannel builds per-channel defaults from them, and
/// UI_ConfigSel_NewGame casts a dropdown index straight to this enum, so the declared order is the
/// index order.
/// </summary>
public enum TARGET_CHANNEL
{
    Steam = 0,
    GooglePlay,
    IOS,
    IOS_CN,
    Domestic_Channels, // other domestic channels, like TapTap etc.
    OverSea_Channel_1,
    Domestic_PC,
}

public class CONFIG_SEL : MonoBehaviour
{
    private const uint STEAM_APP_ID = 0u; // set to the game's Steam app id

    public static CONFIG_SEL self;
    /// <summary>
    /// When true, Start skips the selection UI and starts with a config made from target_channel,
    /// with silent_use_debug supplying its allow_debug.
    /// </summary>
    public bool silent_select;
    public TARGET_CHANNEL target_channel;
    public bool silent_use_debug;
    public GameObject tp_btn;
    public Transform con_btns;
    public UI_ConfigSel_NewGame pop_box_new_profile;
    public UI_ConfigSel_LoadGame pop_box_load;
    public GameObject loading;
    public GameObject black;

    /// <summary>
    /// Shared with the panels: each mode button writes its mode here, and RenderRightSide hands it
    /// to the new-game panel.
    /// </summary>
    GameStartConfig selected_config;

    private void Awake()
    {
        CONFIG_SEL.self = this;

        // Only the Steam build runs these launch checks; other channels go straight on to Start.
        if(target_channel == TARGET_CHANNEL.Steam)
        {
            // Check Restart
            if (System.IO.File.Exists("steam_appid.txt"))
            {
                try
                {
                    System.IO.File.Delete("steam_appid.txt");
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.Log(e.Message);
                }
            }

            if (System.IO.File.Exists("steam_appid.txt"))
            {
                UnityEngine.Debug.LogError("Cannot delete steam_appid.txt. Quitting...");
                Application.Quit();
            }

            // RestartAppIfNecessary returns true when the game was not started through Steam and a
            // relaunch through Steam has been requested, so this process quits.
            if (SteamAPI.RestartAppIfNecessary(new AppId_t(STEAM_APP_ID)))
            {
                Application.Quit();
            }

            // Check Init
            if (!SteamAPI.Init())
            {
                // The game cannot run without Steam initialized, for example when the Steam client
                // is not running, so it logs and quits.
                Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information.", this);

                Application.Quit();
                return;
            }
        }
    }

    void Start()
    {
        Application.runInBackground = true;

        if (!SignatureVerify.IsCorrect()) Application.Quit();

        loading.SetActive(false);

        // LoadMain reports whether a main save exists. The LOAD button is only offered in that
        // case, and it is created first so it heads the list.
        bool exist_save = SingletonCMN<GlobalObject>.self.LoadMain();
        if (exist_save) CreateBtn(GameStartConfig.StartMode.LOAD, "读档", "读取当前存档");
        CreateBtn(GameStartConfig.StartMode.NEW1, "新档：全新", "全新状态");
        CreateBtn(GameStartConfig.StartMode.NEW2, "新档：教学完成", "完成教学");
        CreateBtn(GameStartConfig.StartMode.NEW3, "新档：通关", "最后一个章节完成,全阵营解锁");
        CreateBtn(GameStartConfig.StartMode.NEW4, "新档：通最高难度", "所有阵营完成所有最高难度战役,全成就徽章");

        if (silent_select)
        {
            GameStartConfig config = GameStartConfig.GenWithChannel(target_channel);
            config.allow_debug = silent_use_debug;
            loading.SetActive(true);
            TAManager.enable = true;
            // With an existing save, every channel starts at once below; the per-channel policy
            // steps only apply when there is no save.
            if (!exist_save)
            {
                switch (config.channel)
                {
                    // Default Mode
                    default:
                        // Channels without a case here, OverSea_Channel_1 and Domestic_PC, return
                        // without starting the game.
                        return;
                    // Steam Mode
                    case TARGET_CHANNEL.Steam:
                        SingletonCMN<GlobalObject>.self.StartWithConfig(config);
                        UnityEngine.SceneManagement.SceneManager.LoadScene("MAIN");
                        return;
                    //IOS & GooglePay Mode
                    case TARGET_CHANNEL.GooglePlay:
                    case TARGET_CHANNEL.IOS:
                        // Shows the privacy policy. The agree button starts the game, while the
                        // disagree button and the popup's own callback both quit; the callback
                        // clears itself first.
                        SingletonCMN<UI_Manager>.self.popup_general.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "title_privacy_policy"), SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "text_privacy_policy"), true);
                        SingletonCMN<UI_Manager>.self.popup_general.callback = () =>
                        {
                            SingletonCMN<UI_Manager>.self.popup_general.callback = null;
                            Application.Quit();
                        };

                        SingletonCMN<UI_Manager>.self.popup_general.SetButton1(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "btn_agree_policy"), () =>
                        {
                            SingletonCMN<GlobalObject>.self.StartWithConfig(config);
                            UnityEngine.SceneManagement.SceneManager.LoadScene("MAIN");
                        });

                        SingletonCMN<UI_Manager>.self.popup_general.SetButton2(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "btn_disagree_policy"), () =>
                        {
                            Application.Quit();
                        });
                        return;

                    // Domestic Version
                    case TARGET_CHANNEL.IOS_CN:
                    case TARGET_CHANNEL.Domestic_Channels:
                        // Once the policy has been agreed before, the game starts at once.
                        if (!PrivacyPolicyView.HasAgreePrivacyPolicy)
                        {
                            // On these channels, if the policy was never agreed to: load the
                            // common configuration, show the policy window on the real-name
                            // canvas, and start or quit from its agree and disagree events.
                            UnityCommon.Util.CommonAgent.Init(); // 加载配置文件
                            PrivacyPolicyView.ShowWindow(UnityRealName.UI.UnityRealNameUiUtil.GetRealNameCanvas().transform,true);
                            PrivacyPolicyView.AgreePrivacyPolicy += () =>
                            {
                                SingletonCMN<GlobalObject>.self.StartWithConfig(config);
                                UnityEngine.SceneManagement.SceneManager.LoadScene("MAIN");
                            };

                            PrivacyPolicyView.DisAgreePrivacyPolicy += () =>
                            {
                                Application.Quit();
                            };

                        }
                        else
                        {
                            SingletonCMN<GlobalObject>.self.StartWithConfig(config);
                            UnityEngine.SceneManagement.SceneManager.LoadScene("MAIN");
                        }
                        return;
                }
            }

            // Reached whenever a save exists, whatever the channel.
            SingletonCMN<GlobalObject>.self.StartWithConfig(config);
            UnityEngine.SceneManagement.SceneManager.LoadScene("MAIN");
        }
        else
        {
            // Without silent selection, the black cover is hidden to reveal the buttons, and the
            // game then starts from a panel button.
            black.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clones the template under con_btns. The click handler captures this mode, label and
    /// description, then highlights the button, records the mode in selected_config and shows the
    /// matching panel.
    /// </summary>
    void CreateBtn(GameStartConfig.StartMode mode, string display_name, string des)
    {
        GameObject newGo = Instantiate(tp_btn, con_btns);
        newGo.SetActive(true);
        newGo.GetComponentInChildren<TextMeshProUGUI>().text = display_name;
        newGo.GetComponentInChildren<Button>(true).onClick.AddListener(() => {
            RenderBtnSelection(newGo);
            selected_config.mode = mode;
            RenderRightSide(display_name, des);
        });
    }

    private void RenderRightSide(string display_name, string des)
    {
        // LOAD shows the load panel. Every NEW mode shares the new-game panel, which receives
        // selected_config so its start button can fill in and use that config.
        if(selected_config.mode==GameStartConfig.StartMode.LOAD)
        {
            pop_box_new_profile.gameObject.SetActive(false);
            pop_box_load.Show(display_name,des);
        }
        else
        {
            pop_box_new_profile.Show(selected_config,display_name,des);
            pop_box_load.gameObject.SetActive(false);
        }
    }

    void RenderBtnSelection(GameObject btn)
    {
        // Resets every button in the container to sprite and color index 0, then sets index 1 on
        // the clicked one, so only one button looks selected.
        foreach (MulSp sp in con_btns.GetComponentsInChildren<MulSp>())
        {
            sp.setSprite(0);
        }

        btn.GetComponent<MulSp>().setSprite(1);


        foreach (MulColor sp in con_btns.GetComponentsInChildren<MulColor>())
        {
            sp.setColor(0);
        }

        btn.GetComponentInChildren<MulColor>().setColor(1);
    }
}
