/*
 * Shows a real-name guide dialog that explains the limits on minors, choosing the text by whether
 * children may pay and letting a subscriber rewrite it. ShowGuideView opens the dialog until the
 * user confirms, or every time while NeedAlwaysGuide is set. Confirming stores that flag in
 * PlayerPrefs and, if real-name is enabled and the player is not verified, opens the real-name
 * window.
 */
using BraroNia.RealName;
using System;
using BraroNia.RealName.Config;
using BraroNia.RealName.UI;
using UnityCommon.UI;
using UnityEngine;
using UnityEngine.UI;

public class RealNameGuideView : BaseUIView
{
    public Button ConfirmBtn;

    public Text ContentText;

    public static bool NeedAlwaysGuide;

    /// <summary>
    /// Subscribers receive the default text and return its replacement; if several handlers are
    /// attached, only the last one's return value is used.
    /// </summary>
    public static event Func<string,string> FixRealNameGuideViewTextEvent;
    
    public static bool ConfirmRealNameGuide
    {
        get => PlayerPrefs.GetInt("ConfirmRealNameGuide", 0) == 1;
        set => PlayerPrefs.SetInt("ConfirmRealNameGuide", value ? 1 : 0);
    }

    public override void InitView()
    {
        ConfirmBtn = transform.Find("panel/info/btn_group/btn_confirm").GetComponent<Button>();
        ContentText = transform.Find("panel/info/desc/Text").GetComponent<Text>();
        // Confirmation is stored before hiding, so later ShowGuideView calls skip the guide unless
        // NeedAlwaysGuide is set.
        ConfirmBtn.onClick.AddListener(() =>
        {
            ConfirmRealNameGuide = true;
            HideView();
            if (RealNameConfig.Config.IsOpenRealNameTotalFunction && !PlayerData.PlayerBirthNameData.IsVerified)
            {
                RealNameUiUtil.ShowRealNameWindow("logic");
            }

            Destroy(gameObject);
        });
    }

    public override void ShowView(params object[] objects)
    {
        // The two texts differ only in the payment section: the first lists age-based payment
        // limits, and the second says payment is not offered.
        var childElementStr = RealNameConfig.Config.CanChildrenPay
            ? "实名限制：\r\n如果您是未成年人，请在家长监督下填写自己真实的身份证信息，根据国家新闻出版署的规定，对您有以下限制：\r\n游戏时长：\r\n1、只能在<b>周五、周六、周日</b>和<b>法定节假日</b>的<b>20时至21时</b>进行游戏。\r\n\r\n游戏充值：\r\n1、未满8周岁的用户不得提供游戏充值服务。\r\n2、8周岁以上未满16周岁的用户，单次充值金额不得超过50元人民币，每月充值金额累计不得超过200元人民币。\r\n3、16周岁以上未满18周岁的用户，单次充值金额不得超过100元人民币，每月充值金额累计不得超过400元人民币。\r\n"
            : "实名限制：\r\n如果您是未成年人，请在家长监督下填写自己真实的身份证信息，根据国家新闻出版署的规定，对您有以下限制：\r\n游戏时长：\r\n1、只能在<b>周五、周六、周日</b>和<b>法定节假日</b>的<b>20时至21时</b>进行游戏。\r\n\r\n游戏充值：\r\n1、不可提供游戏充值服务。\r\n";
        
        if(FixRealNameGuideViewTextEvent!=null)
        {
            childElementStr = FixRealNameGuideViewTextEvent?.Invoke(childElementStr);
        }

        ContentText.text = childElementStr;
        base.ShowView(objects);
    }

    public override void HideView(params object[] objects)
    {
        base.HideView(objects);
        Destroy(gameObject);
    }

    /// <summary>
    /// Returns null when the guide was already confirmed and NeedAlwaysGuide is off, so callers
    /// must check the result.
    /// </summary>
    public static RealNameGuideView ShowGuideView()
    {
        if (!ConfirmRealNameGuide || NeedAlwaysGuide)
        {
            var view = UnityRealName.UI.UnityRealNameUiUtil.GetView<RealNameGuideView>();
            view.ShowView();
            return view;
        }

        return null;
    }
}
