/*
 * Shows a modal tip for real-name and play-time restrictions. ShowTips records whether the tip
 * comes from the play-time limit and passes the text as the first argument of ShowView. ShowView
 * may decline to open: it hides itself if the privacy policy still needs agreement, and it shows
 * the text as a short message when the verify or visitor view is already active. Once the tip is
 * open, confirm or quit may leave the game or switch scenes, and the change button routes to the
 * real-name window or the channel's own flow.
 */
using DG.Tweening;
using System;
using UnityCommon.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ChillyRoom.RealName;
using ChillyRoom.UI;
using ChillyRoom.Utils;
using ChillyRoom.RealName.Config;
using ChillyRoom.RealName.UI;
using ChillyRoom.RealName.PlayerData;
using ChillyRoom.Common;

namespace UnityRealName.UI
{
    public class CommonAdditionTips : BaseUIView
    {
        public Text TipText;
        public Button ConfirmBtn;
        public Button ChangeRealNameBtn;
        public Button QuitBtn;
        /// <summary>
        /// Set by ShowTips before each ShowView; it decides whether the quit button appears and
        /// whether confirming can force a scene change or quit.
        /// </summary>
        private bool fromPlayTimeAddition;
        public override void InitView()
        {
            base.InitView();
            var tip = this.transform.Find("panel/tip");
            TipText = tip.Find("desc/Text").GetComponent<Text>();
            ConfirmBtn = tip.Find("btn_group/btn_confirm").GetComponent<Button>();
            ChangeRealNameBtn = tip.Find("btn_group/btn_changeRealName").GetComponent<Button>();
            QuitBtn = tip.Find("btn_group/btn_quit").GetComponent<Button>();
            ConfirmBtn.onClick.AddListener(ClickConfirm);
            QuitBtn.onClick.AddListener(ClickConfirm);
            ChangeRealNameBtn.onClick.AddListener(ClickChangeRealName);
        }

        public static event Action AfterShowView;
        public static event Action AfterHideView;

        public override void ShowView(params object[] objects)
        {
            if (global::PrivacyPolicyView.NeedShowPrivacyPolicy && !global::PrivacyPolicyView.HasAgreePrivacyPolicy)
            {
                this.HideView();
                return;
            }
            var verifyView = UnityRealNameUiUtil.GetRealNameCanvas().Find("VerifyRealNameView");
            var visitView = UnityRealNameUiUtil.GetRealNameCanvas().Find("VisitorConfirmView");
            if ((verifyView != null && verifyView.gameObject.activeInHierarchy)
                || (visitView != null && visitView.gameObject.activeInHierarchy))
            {
                // The tip text still reaches the player as a message, and the view is hidden with
                // base.HideView, so this path skips AfterHideView.
                CommonUiUtil.ShowMsg(EasyRealNameAgent.ShowLoadingTransformParent as Transform, objects[0] as string, 6);
                base.HideView(objects);
                ViewManager.RemoveView(this);
                return;
            }
            // Quit replaces confirm only when forced quitting is on for a play-time tip and no
            // goto scene is set; both buttons run ClickConfirm.
            bool canQuit = fromPlayTimeAddition && RealNameConfig.Config.IsAdditionForceQuit
                    && string.IsNullOrEmpty(RealNameConfig.Config.AdditionGotoSceneName);
            QuitBtn.gameObject.SetActive(canQuit);
            ConfirmBtn.gameObject.SetActive(!canQuit);

            base.ShowView(objects);
            // objects[0] must be the tip string, which ShowTips supplies.
            TipText.text = objects[0] as string;
            ChangeRealNameBtn.gameObject.SetActive(PlayerBirthNameData.CanChangeRealName);
            ChangeRealNameBtn.GetComponentInChildren<Text>().text = PlayerBirthNameData.IsVerified ? "重新实名认证" : "实名认证";
            AfterShowView?.Invoke();
            ViewManager.PushView(this);
        }

        public override void HideView(params object[] objects)
        {
            base.HideView(objects);
            AfterHideView?.Invoke();
            ViewManager.RemoveView(this);
        }
        /// <summary>
        /// Returns true for every navigation event.
        /// </summary>
        public override bool OnEvent(NavigationEvent navigationEvent)
        {
            return true;
        }

        /// <summary>
        /// The view is hidden first in every case. With forced quit on for a play-time tip, a
        /// configured scene is opened after PauseLogic unless it is already the active scene, in
        /// which case nothing more happens. With no scene configured, the application quits.
        /// </summary>
        private void ClickConfirm()
        {
            this.HideView();
            if (fromPlayTimeAddition && RealNameConfig.Config.IsAdditionForceQuit)
            {
                if (!string.IsNullOrEmpty(RealNameConfig.Config.AdditionGotoSceneName))
                {
                    if (SceneManager.GetActiveScene().name != RealNameConfig.Config.AdditionGotoSceneName)
                    {
                        EasyRealNameAgent.PauseLogic();
                        CommonUiUtil.OnOpenScene(RealNameConfig.Config.AdditionGotoSceneName);
                        return;
                    }
                }
                else
                {
                    CommonUiUtil.OnApplicationQuit();
                }
            }
        }

        /// <summary>
        /// Hides first. For the 坤易 source it opens the real-name window tagged for tips if changes
        /// remain, or else shows a limit message. Other sources request the channel window when
        /// allowed, or else point the player to the channel user center.
        /// </summary>
        private void ClickChangeRealName()
        {
            this.HideView();
            if (RealNameConfig.Config.RealNameInfoFrom == RealNameInfoFrom.坤易)
            {
                if (PlayerBirthNameData.CanChangeRealName)
                {
                    RealNameUiUtil.ShowRealNameWindow("Tips修改");
                }
                else
                {
                    CommonUiUtil.ShowMsg(EasyRealNameAgent.ShowLoadingTransformParent, "当前实名修改次数已达到上限");
                }
            }
            else
            {
                if (RealNameConfig.Config.CanChannelPullRealNameWindow)
                {
                    ChillyRoom.RealName.Wrapper.RealNameWrapper.Wrapper.RequesetChannelRealName();
                }
                else
                {
                    CommonUiUtil.ShowMsg(EasyRealNameAgent.ShowLoadingTransformParent, "请前往渠道用户中心进行实名认证");
                }
            }
        }

        /// <summary>
        /// fromTimeAddition is stored before ShowView because ShowView reads it to choose between
        /// quit and confirm.
        /// </summary>
        public static CommonAdditionTips ShowTips(string tip, bool fromTimeAddition)
        {
            var view = UnityRealNameUiUtil.GetView<CommonAdditionTips>();
            view.fromPlayTimeAddition = fromTimeAddition;
            view.ShowView(tip);
            return view;
        }
    }
}
