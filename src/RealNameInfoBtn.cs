/*
 * Drives a button that opens or closes the additional real-name info panel and shows a countdown
 * of remaining play time for players who are neither adult nor pending. The view calls ShowView on
 * itself in Awake, InitView forces the first countdown refresh, and Update refreshes it about once
 * per second after that.
 */
using System;
using BraroNia.RealName;
using BraroNia.RealName.Config;
using BraroNia.RealName.UI;
using BraroNia.Utils;
using UnityCommon.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityRealName.UI;

public class RealNameInfoBtn : BaseUIView
{
    private Button InfoBtn;
    private Text ResetTimeText;

    public override void Awake()
    {
        base.Awake();
        ShowView();
    }

    public override void InitView()
    {
        InfoBtn = GetComponent<Button>();
        ResetTimeText = transform.Find("Text").GetComponent<Text>();
        InfoBtn.onClick.AddListener(ClickRealNameInfoBtn);

        RefreshTimeText(true);
        base.InitView();
    }

    private void Update()
    {
        RefreshTimeText();
    }

    private float time;

    /// <summary>
    /// Visibility is set again every frame, but the text is rebuilt only when more than one second
    /// has passed since the last rebuild or when forced; the third value from CanPlay is read as
    /// seconds.
    /// </summary>
    private void RefreshTimeText(bool forceRefresh = false)
    {
        var show = RealNameConfig.Config.IsShowCountDown &&
                   !PlayerData.PlayerBirthNameData.IsAdult &&
                   !PlayerData.PlayerBirthNameData.IsPending;
        ResetTimeText.gameObject.SetActive(show);
        if (show && (Time.realtimeSinceStartup - time > 1 | forceRefresh))
        {
            time = Time.realtimeSinceStartup;
            ResetTimeText.text = "剩余时间：" + TimeSpan.FromSeconds(EasyRealNameAgent.CanPlay().Item3).ToReadableString();
        }
    }

    private void ClickRealNameInfoBtn()
    {
        if (AdditionInfoView.IsShowing)
        {
            AdditionInfoView.HideInfo();
        }
        else
        {
            AdditionInfoView.ShowInfo("UI");
        }
    }
}
