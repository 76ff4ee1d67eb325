/*
 * Title cover screen. It starts with a loading indicator and a non-interactable backdrop. Update
 * switches to the pulsing start prompt once real-name checks (when allow_realname) and server
 * login (when allow_server) both allow play. Clicking the backdrop enters the main menu, fires
 * ENTER_UI_MAIN, hides the server UI and, for unpurchased players who completed BARREN, opens the
 * purchase popup. Outside the Steam channel, a cloud-save notice is shown once, remembered through
 * PlayerPrefs.
 */
using ChillyRoom.RealName;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_MAIN_COVER : MonoBehaviour
{
    public TextMeshProUGUI  txt_start;

    public UI_LOADING_BAR    loading_bar;
    public Button           back_drop;
    public GameObject       go_loading;

    /// <summary>
    /// Starts false to match the disabled state set in Start, so the first frame that allows play
    /// triggers the switch.
    /// </summary>
    private bool    last_can_start = false;

    private void Start()
    {
        // Fades the prompt's alpha to 0.1 over 0.5 seconds and back, looping forever.
        txt_start.DOFade(0.1f, 0.5f).SetLoops(-1, DG.Tweening.LoopType.Yoyo);
        this.go_loading.gameObject.SetActive(true);
        this.txt_start.gameObject.SetActive(false);
        this.back_drop.interactable = false;

        if (SingletonCMN<GlobalObject>.self.target_channel != TARGET_CHANNEL.Steam)
        {
            // The flag is written before the popup opens, so the notice appears at most once per
            // PlayerPrefs store.
            if (!PlayerPrefs.HasKey("HasShowCloudSaveAndRestoreInfo") || PlayerPrefs.GetInt("HasShowCloudSaveAndRestoreInfo") == 0)
            {
                PlayerPrefs.SetInt("HasShowCloudSaveAndRestoreInfo", 1);
                this.OnBtn_RestoreAndCloudSaveInfo();
            }
        }
    }

    public void OnClk_Start()
    {
        MAINMENU.self.SwitchTo(MAINMENU.self.p_menu);

        SingletonCMN<GlobalEvent>.self.ENTER_UI_MAIN?.Invoke();

        if (SingletonCMN<GlobalObject>.self.allow_server)
        {
            ChillyServerManager.self.HideUI();
        }

        if (!SingletonCMN<GlobalObject>.self.main.game_purchased && SingletonCMN<GlobalObject>.self.AcquireData_CHAPTER("BARREN").completed)
        {
            SingletonCMN<UI_Manager>.self.pop_buy_formal_edition.Show(TAManager.PURCHASE_SCENE.FIRST_IN);
        }
    }

    public void OnClk_AgeInfo()
    {
        // Fixed, non-localized age-suitability notice shown in the general popup.
        SingletonCMN<UI_Manager>.self.popup_general.Show(
            "适龄提示说明", "<align=\"left\">1.《异星指令》是一款即时策略游戏，适用于年满12周岁及以上的用户，建议未成年人在家长监护下使用游戏产品。\r\n2.本游戏基于架空的故事背景和未来的太空世界观，没有基于真实历史和现实事件的改编内容。玩家将扮演正义的英雄，挽救危机中的星球。游戏中没有基于文字和语音的陌生人社交系统。\r\n3.本游戏中有用户实名认证系统，认证为未成年人的用户将接受以下管理：游戏中存在收费内容，未成年人付费限制为8周岁及以下未成年人不得进行充值和消费；8周岁至16周岁未成年人单次充值不得超过50元，每月不超过200元；16周岁至18周岁未成年人单次充值不超过100元，每月不超过400元。未成年人用户只允许在周五、周六、周日和法定节假日20时至21时之间进入游戏游玩（不超过1小时游戏时长）。\r\n4.本游戏是一款单人即时策略游戏，操作方式简单直观。玩家可以在游戏中带领部队，实施绝妙的战术，获取最终的胜利。"
            , true);
    }

    public void OnBtn_RestoreAndCloudSaveInfo()
    {
        SingletonCMN<UI_Manager>.self.popup_general.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "hint_save_and_purchase_1"), true);
    }

    private void Update()
    {
        // Every enabled check can only clear the flag; with both flags off, start is allowed on
        // the first frame.
        var should_can_start = true;
        if (SingletonCMN<GlobalObject>.self.allow_realname)
        {
            // Item1 of CanPlay is the permission flag used here.
            if (!EasyRealNameAgent.IsInit || !EasyRealNameAgent.CanPlay().Item1)
            {
                should_can_start = false;
            }
        }
        if (SingletonCMN<GlobalObject>.self.allow_server)
        {
            if (!ChillyServerManager.self.login)
            {
                should_can_start = false;
            }
        }
        // The UI is toggled only when the result changes, not every frame.
        if (this.last_can_start != should_can_start)
        {
            this.last_can_start = should_can_start;
            if (should_can_start)
            {
                this.back_drop.interactable = true;
                this.txt_start.gameObject.SetActive(true);
                this.go_loading.gameObject.SetActive(false);
            }
            else
            {
                this.back_drop.interactable = false;
                this.txt_start.gameObject.SetActive(false);
                this.go_loading.gameObject.SetActive(true);
            }
        }
    }
}
