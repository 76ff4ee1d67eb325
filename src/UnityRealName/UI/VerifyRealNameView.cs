/*
 * Drives the real-name verification panel: InitView finds child widgets by fixed paths, trims the
 * ID-type dropdown to the types the config supports and wires every button. ShowView refuses to
 * open while the privacy prompt is unagreed or another real-name dialog is active. Otherwise it
 * picks the description text and which exit buttons show from verification state and whether play
 * is allowed. Changing IdentifyType, from the dropdown or on first show, swaps the visible input
 * groups through RefleshIndentify. Confirm sends the name plus an ID number or a built birth date
 * to the agent and hides the panel on success, and HideView clears all inputs.
 */
namespace UnityRealName.UI
{
    using BraroNia.Common;
    using BraroNia.Localize;
    using BraroNia.RealName;
    using BraroNia.RealName.Config;
    using BraroNia.RealName.PlayerData;
    using BraroNia.RealName.UI;
    using BraroNia.RealName.Wrapper;
    using BraroNia.UI;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using UnityCommon.UI;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;
    using static BraroNia.RealName.RealNameVerifyStrategy;

    public class VerifyRealNameView : BaseUIView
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
        public Text DecribeText;

        /// <summary>
        /// 输入姓名
        /// </summary>
        [NonSerialized]
        public InputField NameInputField;

        /// <summary>
        /// 输入身份证号码
        /// </summary>
        [NonSerialized]
        public InputField IdCardNumberInputField;
        /// <summary>
        /// 退出按钮
        /// </summary>
        [NonSerialized]
        public Button ExitBtn;

        [NonSerialized]
        public Button VisitorBtn;
        [NonSerialized]
        public Button VerifyRealNameBtn;
        [NonSerialized]
        public Button CustomerServiceBtn;
        [NonSerialized]
        public Button QuitBtn;
        [NonSerialized]
        public Button KnowBtn;

        [NonSerialized]
        public GameObject NameGa;

        [NonSerialized]
        public GameObject IdentifyGa;

        [NonSerialized]
        public GameObject idGa;

        [NonSerialized]
        public GameObject birthGa;

        [NonSerialized]
        public Dropdown IdentifyTypeDropdown;

        [NonSerialized]
        public InputField YearInputField;

        [NonSerialized]
        public InputField MonthInputField;

        [NonSerialized]
        public InputField DayInputField;

        /// <summary>
        /// Assigning this property, not the backing field, is what refreshes the visible input
        /// groups; writing _identifyType directly would leave the layout unchanged.
        /// </summary>
        private RealNameVerifyStrategy.IdentifyType IdentifyType {
            get
            {
                return _identifyType;
            }

            set
            {
                _identifyType = value;
                RefleshIndentify(_identifyType);
                return;
            }
        }

        private RealNameVerifyStrategy.IdentifyType _identifyType;
        /// <summary>
        /// Maps dropdown labels to identity types; InitView removes unsupported entries, and the
        /// dropdown's option text is later used as the key back into this dictionary.
        /// </summary>
        private Dictionary<string, RealNameVerifyStrategy.IdentifyType> IdentifyNameDic = new Dictionary<string, IdentifyType>
        {
            {"身份证",IdentifyType.CN_IdentityCard },
            {"港澳台",IdentifyType.GAT_IdentityCard },
            {"海外",IdentifyType.Oversea }
        };

        /// <summary>
        /// Description chosen in ShowView; RefleshIndentify puts it back when switching away from
        /// the overseas option, which overwrites the description text.
        /// </summary>
        private string showStr;

        /// <summary>
        /// Set by ShowRealNameView to the caller's label before the view is shown.
        /// </summary>
        public string CalledFrom;

        public override void InitView()
        {
            var content = transform.Find("panel/content");
            DecribeText = content.Find("desc/Text").GetComponent<Text>();
            NameInputField = content.Find("name/InputField").GetComponent<InputField>();
            IdCardNumberInputField = content.Find("id/InputField").GetComponent<InputField>();
            VisitorBtn = content.Find("btn_group/btn_guest").GetComponent<Button>();
            VerifyRealNameBtn = content.Find("btn_group/btn_confirm").GetComponent<Button>();
            CustomerServiceBtn = content.Find("btn_group/btn_customerService").GetComponent<Button>();
            QuitBtn = content.Find("btn_group/btn_quit").GetComponent<Button>();
            KnowBtn = content.Find("btn_group/btn_know").GetComponent<Button>();
            ExitBtn = transform.Find("panel/title/btn").GetComponent<Button>();
            NameGa = content.Find("name").gameObject;
            IdentifyGa = content.Find("idType").gameObject;
            idGa = content.Find("id").gameObject;
            birthGa = content.Find("birthday").gameObject;
            IdentifyTypeDropdown = IdentifyGa.transform.Find("Dropdown").GetComponent<Dropdown>();
            YearInputField = birthGa.transform.Find("YearInputField").GetComponent<InputField>();
            MonthInputField = birthGa.transform.Find("MonthInputField").GetComponent<InputField>();
            DayInputField = birthGa.transform.Find("DayInputField").GetComponent<InputField>();
            // Iterates over a copy because entries are removed from IdentifyNameDic inside the
            // loop; a type stays only if its flag bits overlap SupportIdentifyType, e.g. a config
            // supporting only CN_IdentityCard leaves a single option.
            foreach (var item in new Dictionary<string, IdentifyType>(IdentifyNameDic))
            {
                // 如果不支持当前类型就移除
                if ((item.Value & RealNameConfig.Config.SupportIdentifyType) == IdentifyType.None)
                {
                    IdentifyNameDic.Remove(item.Key);
                }
            }
            IdentifyTypeDropdown.ClearOptions();
            IdentifyTypeDropdown.AddOptions(IdentifyNameDic.Keys.ToList());
            // Looks the type up by option text rather than by index, since removed entries shift
            // the indices.
            IdentifyTypeDropdown.onValueChanged.AddListener((i) =>
            {
                IdentifyType = IdentifyNameDic[IdentifyTypeDropdown.options[i].text];
            });
            VisitorBtn.onClick.AddListener(ClickVisitorBtn);
            VerifyRealNameBtn.onClick.AddListener(ClickVerifyRealNameBtn);
            CustomerServiceBtn.onClick.AddListener(() =>
            {
                Application.OpenURL("http://studio.example/zh/game/support");
            });
            ExitBtn.onClick.AddListener(() =>
            {
                HideView();
            });
            // Both buttons run the same handler; ShowView decides which of the two is visible.
            QuitBtn.onClick.AddListener(ClickConfirm);
            KnowBtn.onClick.AddListener(ClickConfirm);
            // Every edit to the ID field is filtered through IDCardValueChange.
            IdCardNumberInputField.onValueChanged.AddListener(IDCardValueChange);
            base.InitView();
        }

        /// <summary>
        /// Optional hook that receives the chosen description and returns the text actually
        /// displayed.
        /// </summary>
        public static event Func<string, string> FixVerifyRealNameViewTextEvent;

        public override void ShowView(params object[] objects)
        {
            // 隐私政策界面显示中，主动隐藏“实名窗口”
            if (PrivacyPolicyView.NeedShowPrivacyPolicy && !PrivacyPolicyView.HasAgreePrivacyPolicy)
            {
                HideView();
                return;
            }
            
            // Finds sibling dialogs by name on the shared canvas; VisitorConfirmView renames
            // itself to a "_Hiding" name when dismissed, so it stops matching here.
            Transform realNameGuideViewTrans = UnityRealNameUiUtil.GetRealNameCanvas().Find("RealNameGuideView");
            Transform visitorConfirmViewTrans = UnityRealNameUiUtil.GetRealNameCanvas().Find("VisitorConfirmView");
            if ((realNameGuideViewTrans != null && realNameGuideViewTrans.gameObject.activeInHierarchy) ||
                (visitorConfirmViewTrans != null && visitorConfirmViewTrans.gameObject.activeInHierarchy))
            {
                HideView();
                return;
            }
            
            bool canPlay = EasyRealNameAgent.CanPlay().Item1;
            // Quit and acknowledge buttons appear only when play is blocked and leaving is forced;
            // an empty target scene name shows the quit button, a non-empty one the acknowledge
            // button.
            bool display = !canPlay && RealNameConfig.Config.IsAdditionForceQuit;
            QuitBtn.gameObject.SetActive(display && string.IsNullOrEmpty(RealNameConfig.Config.AdditionGotoSceneName));
            KnowBtn.gameObject.SetActive(display && !string.IsNullOrEmpty(RealNameConfig.Config.AdditionGotoSceneName));
            // A verified player is changing existing info, and the close button appears only when
            // play is allowed, so a blocked player cannot dismiss the panel.
            if (PlayerBirthNameData.IsVerified)
            {
                ExitBtn.gameObject.SetActive(canPlay);
                VisitorBtn.gameObject.SetActive(false);
                showStr = Singleton<Localization>.Instance.GetNetLocalization("realname/ui_desc_changed", "您只有一次修改实名信息的机会，请确保填写的是真实有效的身份信息。我们承诺将严格保护您的个人信息安全。");
            }
            else
            {
                VisitorBtn.gameObject.SetActive(false);
                ExitBtn.gameObject.SetActive(false);
                string content = string.Empty;
                // The default description differs only in whether it also states that minors
                // cannot pay; it is passed along with the key to GetNetLocalization.
                if (RealNameConfig.Config.CanChildrenPay)
                {
                    content = "根据国家新闻出版署规定，未成年人只能在<b>周五、周六、周日</b>和<b>法定节假日</b>的<b>20时至21时</b>进行游戏。";
                }
                else
                {
                    content = "根据国家新闻出版署规定，未成年人仅可在<b>周五、周六、周日</b>和<b>法定节假日</b>的<b>20时至21时</b>进行游戏，未成年的用户不可进行充值付费。";
                }
                showStr = Singleton<Localization>.Instance.GetNetLocalization("realname/ui_desc", content);
            }

            if (FixVerifyRealNameViewTextEvent != null)
            {
                showStr = FixVerifyRealNameViewTextEvent(showStr);
            }
            
            DecribeText.text = showStr;
            // The type is reset to the mainland ID card only when the view is not already open, so
            // re-showing an open panel keeps the user's choice; the dropdown index is looked up by
            // label because unsupported types may have been removed.
            if (!Active)
            {
                IdentifyType = IdentifyType.CN_IdentityCard;
                IdentifyTypeDropdown.value = IdentifyTypeDropdown.options.FindIndex((option) => option.text == "身份证");
            }

            base.ShowView(objects);
            AfterShowView?.Invoke();
        }

        public override void HideView(params object[] objects)
        {
            base.HideView(objects);
            // Clearing on every hide means a reopened panel starts empty.
            NameInputField.text = string.Empty;
            IdCardNumberInputField.text = string.Empty;
            YearInputField.text = string.Empty;
            MonthInputField.text = string.Empty;
            DayInputField.text = string.Empty;
            AfterHideView?.Invoke();
            return;
        }

        public override bool OnEvent(NavigationEvent navigationEvent)
        {
            // Cancel navigation closes the panel only when play is allowed; the event is reported
            // as handled either way.
            if (navigationEvent == NavigationEvent.CANCEL && EasyRealNameAgent.CanPlay().Item1)
            {
                HideView();
            }
            return true;
        }

        private void ClickVisitorBtn()
        {
            HideView();
            VisitorConfirmView.ShowWindow();
        }

        /// <summary>
        /// When play is blocked and leaving is forced, a configured scene is loaded (agent logic
        /// paused first) unless it is already active; with no scene configured the application
        /// quits.
        /// </summary>
        private void ClickConfirm()
        {
            HideView();
            if (!EasyRealNameAgent.CanPlay().Item1 && RealNameConfig.Config.IsAdditionForceQuit)
            {
                // 如果配置了强制进入场景的话
                if (!string.IsNullOrEmpty(RealNameConfig.Config.AdditionGotoSceneName))
                {
                    // 如果当前不是目标场景，则跳转过去吧
                    if (SceneManager.GetActiveScene().name != RealNameConfig.Config.AdditionGotoSceneName)
                    {
                        EasyRealNameAgent.PauseLogic();
                        CommonUiUtil.OnOpenScene(RealNameConfig.Config.AdditionGotoSceneName);
                    }
                }
                else
                {
                    CommonUiUtil.OnApplicationQuit();
                }
            }
        }

        /// <summary>
        /// Mainland IDs send the ID number; the other supported region sends the birth date joined
        /// as year/month/day, e.g. 2001, 5, 9 becomes "2001/5/9". Any other type leaves the tuple
        /// at default, whose false first item keeps the panel open.
        /// </summary>
        private async void ClickVerifyRealNameBtn()
        {
            (bool, string) tuple = default;

            // 判断证件类型
            if (IdentifyType == IdentifyType.CN_IdentityCard)
            {
                tuple = await EasyRealNameAgent.VerifyRealNameInfo(NameInputField.text, IdCardNumberInputField.text, IdentifyType);
            }
            else if (IdentifyType == IdentifyType.GAT_IdentityCard)
            {
                tuple = await EasyRealNameAgent.VerifyRealNameInfo(NameInputField.text, YearInputField.text + "/" + MonthInputField.text + "/" + DayInputField.text, IdentifyType);
            }

            if (tuple.Item1)
            {
                HideView();
            }
        }

        /// <summary>
        /// Fetches the shared instance from UnityRealNameUiUtil, records the caller label and shows
        /// it; ShowView may still hide it at once.
        /// </summary>
        public static VerifyRealNameView ShowRealNameView(string calledFrom)
        {
            VerifyRealNameView view = UnityRealNameUiUtil.GetView<VerifyRealNameView>();
            view.CalledFrom = calledFrom;
            view.ShowView();
            return view;
        }

        public static void HideRealNameView()
        {
            UnityRealNameUiUtil.GetView<VerifyRealNameView>().HideView();
        }

        /// <summary>
        /// Overseas players get a fixed message and only the customer service button; the other two
        /// types keep the name field and switch between the ID field and the birth-date fields.
        /// </summary>
        private void RefleshIndentify(IdentifyType IdentifyType)
        {
            switch (IdentifyType)
            {
                case IdentifyType.CN_IdentityCard:
                    DecribeText.text = this.showStr;
                    NameGa.gameObject.SetActive(true);
                    idGa.gameObject.SetActive(true);
                    birthGa.gameObject.SetActive(false);
                    VerifyRealNameBtn.gameObject.SetActive(true);
                    CustomerServiceBtn.gameObject.SetActive(false);
                    break;
                case IdentifyType.GAT_IdentityCard:
                    DecribeText.text = this.showStr;
                    NameGa.gameObject.SetActive(true);
                    idGa.gameObject.SetActive(false);
                    birthGa.gameObject.SetActive(true);
                    VerifyRealNameBtn.gameObject.SetActive(true);
                    CustomerServiceBtn.gameObject.SetActive(false);
                    break;
                case IdentifyType.Oversea:
                    var str = "由于海外玩家实名系统尚未完善，还请您联系客服进行人工处理";
                    DecribeText.text = str;
                    NameGa.gameObject.SetActive(false);
                    idGa.gameObject.SetActive(false);
                    birthGa.gameObject.SetActive(false);
                    VerifyRealNameBtn.gameObject.SetActive(false);
                    CustomerServiceBtn.gameObject.SetActive(true);
                    break;
            }
        }

        private void IDCardValueChange(string data)
        {
            // Removes every character except digits and X/x, then caps the result at 18
            // characters, e.g. "1101-05x" becomes "110105x".
            var noLetterDigit = new Regex(@"[^\dXx]*").Replace(data, "");
            if (noLetterDigit.Length > 18)
            {
                noLetterDigit = noLetterDigit.Substring(0, 18);
            }
            IdCardNumberInputField.text = noLetterDigit;
        }
    }
}
