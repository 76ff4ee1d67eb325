/*
 * Shows a guest-mode confirmation dialog whose close button works only after a countdown, and
 * whose confirm button routes the player toward real-name entry. countDown is static, so remaining
 * seconds carry across every show of the dialog, and a button resets it to 6 only when
 * RefleshWaitTime is true. The dialog registers with ViewManager while shown and renames its
 * transform so VerifyRealNameView can tell whether it is open.
 */
namespace UnityRealName.UI
{
    using BraroNia.Common;
    using BraroNia.RealName;
    using BraroNia.RealName.Config;
    using BraroNia.RealName.PlayerData;
    using BraroNia.RealName.UI;
    using BraroNia.RealName.Wrapper;
    using BraroNia.UI;
    using System;
    using System.Collections;
    using UnityCommon.UI;
    using UnityEngine;
    using UnityEngine.UI;

    public class VisitorConfirmView : BaseUIView
    {
        /// <summary>
        /// 显示界面后调用
        /// </summary>
        public static event Action AfterShowView;

        /// <summary>
        /// 隐藏界面后调用
        /// </summary>
        public static event Action AfterHideView;
        
        [NonSerialized]
        public Button VerifyRealNameBtn;

        [NonSerialized]
        public Button CloseBtn;

        private Text txGuest;

        /// <summary>
        /// When false, a finished countdown stays at zero and later shows let the guest close at
        /// once.
        /// </summary>
        public static bool RefleshWaitTime = false;

        public override void InitView()
        {
            base.InitView();
            VerifyRealNameBtn = base.transform.Find("panel/info/btn_group/btn_confirm").GetComponent<Button>();
            CloseBtn = base.transform.Find("panel/info/btn_group/btn_close").GetComponent<Button>();
            txGuest = CloseBtn.transform.Find("Text").GetComponent<Text>();
            VerifyRealNameBtn.onClick.AddListener(OnClick_Register);
            CloseBtn.onClick.AddListener(OnClick_Close);
        }

        private static int countDown = 6;

        public override void ShowView(params object[] objects)
        {
            base.ShowView(objects);
            // A new coroutine starts on every show; with countDown already zero it just sets the
            // plain label.
            StartCoroutine(CountDown());
            transform.name = "VisitorConfirmView";
            AfterShowView?.Invoke();
            ViewManager.PushView(this);
        }

        public override void HideView(params object[] objects)
        {
            base.HideView(objects);
            transform.name = "VisitorConfirmView";
            AfterHideView?.Invoke();
            ViewManager.RemoveView(this);
        }

        public static VisitorConfirmView ShowWindow()
        {
            VisitorConfirmView view = UnityRealNameUiUtil.GetView<VisitorConfirmView>();
            view.ShowView();
            return view;
        }

        public void OnClick_Register()
        {
            HideView();
            transform.name = "VisitorConfirmView_Hiding";
            // Picks a route: the in-game window while changes remain, a limit message when info
            // may come from any channel, the channel's own window if it can be pulled, otherwise a
            // prompt to use the channel's user center.
            if (PlayerBirthNameData.CanChangeRealName)
            {
                RealNameUiUtil.ShowRealNameWindow("游客修改");
            }
            else if (RealNameConfig.Config.RealNameInfoFrom == RealNameInfoFrom.AnyChannel)
            {
                CommonUiUtil.ShowMsg<object>(EasyRealNameAgent.ShowLoadingTransformParent, "当前实名修改次数已达到上限");
            }
            else if (RealNameConfig.Config.CanChannelPullRealNameWindow)
            {
                RealNameWrapper.Wrapper.RequesetChannelRealName();
            }
            else
            {
                CommonUiUtil.ShowMsg<object>(EasyRealNameAgent.ShowLoadingTransformParent, "请前往渠道用户中心进行实名认证");
            }
            if (RefleshWaitTime)
            {
                countDown = 6;
            }
        }

        public void OnClick_Close()
        {
            // Clicks before the countdown ends are ignored.
            if (countDown > 0)
            {
                return;
            }
            transform.name = "VisitorConfirmView_Hiding";
            HideView();
            if (RefleshWaitTime)
            {
                countDown = 6;
            }
        }

        private IEnumerator CountDown()
        {
            // Waits in real time, so a zero timescale does not stall it; starting from 6 the label
            // counts 6 down to 1 before showing plain guest mode.
            while (countDown > 0)
            {
                txGuest.text = "游客模式（" + countDown.ToString() + "）";
                yield return new WaitForSecondsRealtime(1f);
                countDown--;
            }
            txGuest.text = "游客模式";
            yield break;
        }
    }
}
