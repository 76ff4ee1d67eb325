/*
 * Shows a real-name status panel. RefleshData builds its description from the player's
 * verification, adult flag, play time and monthly spending, and it runs on every ShowView and
 * again every RefleshUIInterval seconds from Update. InitView wires the buttons once: close, and a
 * re-verify button whose action depends on whether changes are still allowed and on where
 * real-name info comes from. For the 坤易 source only, it also wires a tap on the description that
 * refetches data and a long press that wipes local data. ShowInfo and HideInfo reach the instance
 * that UnityRealNameUiUtil finds or creates, and showing or hiding raises static events, updates
 * the view stack and sets IsShowing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityCommon.UI;
using ChillyRoom.RealName;
using ChillyRoom.RealName.PlayerData;
using ChillyRoom.RealName.Config;
using ChillyRoom.RealName.UI;
using ChillyRoom.Utils;
using ChillyRoom.UI;
using ChillyRoom.Localize;
using ChillyRoom.Common;

namespace UnityRealName.UI
{
    public class AdditionInfoView : BaseUIView
    {
        public Text DecribeText;
        public Button ReVerifyRealNameBtn;
        public Button ExitBtn;
        public Button DescribeBgBtn;
        public ushort RefleshUIInterval = 30;

        /// <summary>
        /// Set by ShowInfo before the view opens, and passed to ShowRealNameWindow when the
        /// re-verify button opens the real-name window.
        /// </summary>
        public string calledFrom;

        /// <summary>
        /// Static flag that is true between ShowView and HideView, so it can be read without a
        /// reference to the view.
        /// </summary>
        public static bool IsShowing = false;
        public LongTouch LongTouch;
        /// <summary>
        /// Child objects are looked up by fixed paths, so renaming them in the prefab makes Find
        /// return null and the following GetComponent calls throw.
        /// </summary>
        public override void InitView()
        {
            base.InitView();
            DescribeBgBtn = this.transform.Find("panel/info/desc").GetComponent<Button>();
            LongTouch = DescribeBgBtn.transform.GetComponent<LongTouch>();
            DecribeText = DescribeBgBtn.transform.Find("text").GetComponent<Text>();
            ReVerifyRealNameBtn = this.transform.Find("panel/info/btn_group/btn").GetComponent<Button>();
            ExitBtn = this.transform.Find("panel/title/btn").GetComponent<Button>();
            ExitBtn.onClick.AddListener(() =>
            {
                this.HideView();
            });
            ReVerifyRealNameBtn.onClick.AddListener(() =>
            {
                // Branch order: an allowed change opens the real-name window. Otherwise the 坤易
                // source shows a limit message, channels that can pull their own window request
                // it, and the rest get a message pointing to the channel user center.
                if (PlayerBirthNameData.CanChangeRealName)
                {
                    this.HideView();
                    RealNameUiUtil.ShowRealNameWindow(this.calledFrom);
                }
                else if (RealNameConfig.Config.RealNameInfoFrom == RealNameInfoFrom.坤易)
                {
                    CommonUiUtil.ShowMsg(EasyRealNameAgent.ShowLoadingTransformParent, "当前实名修改次数已达到上限");
                }
                else if (RealNameConfig.Config.CanChannelPullRealNameWindow)
                {
                    ChillyRoom.RealName.Wrapper.RealNameWrapper.Wrapper.RequesetChannelRealName();
                }
                else
                {
                    CommonUiUtil.ShowMsg(EasyRealNameAgent.ShowLoadingTransformParent, "请前往渠道用户中心进行实名认证");
                }
            });

            if (RealNameConfig.Config.RealNameInfoFrom == RealNameInfoFrom.坤易)
            {
                // Registers the frequency rule for ForceFetchRealNameDataTag once, before the tap
                // handler below queries it.
                FrequentCheckUtil.FreshFreezeTime(ForceFetchRealNameDataTag, 2, 0.1f, 5000, 10, 20);
                DescribeBgBtn.onClick.AddListener(async () =>
                {
                    // A tap opens the refresh dialog only when the first item of the check result
                    // is true; other taps do nothing.
                    if (FrequentCheckUtil.CheckFrequent(ForceFetchRealNameDataTag).Item1)
                    {
                        FrequentCheckUtil.GetDateCache(ForceFetchRealNameDataTag).Clear();
                        CommonUiUtil.ShowDialogWindow(EasyRealNameAgent.ShowLoadingTransformParent, Singleton<Localization>.Instance.GetNetLocalization("cloudsave/I_mul_tip6", "警告"), "是否要刷新实名？", async () =>
                        {
                            (bool result, string msg) = await EasyRealNameAgent.GetRealNameInfo(null
                            , true);
                            // The label is read after the awaited fetch returns: unverified unless
                            // IsVerified is true, then adult or minor by IsAdult.
                            string des = "未认证";
                            if (PlayerBirthNameData.IsVerified)
                            {
                                if (PlayerBirthNameData.IsAdult)
                                {
                                    des = "成年人";
                                }
                                else
                                {
                                    des = "未成年";
                                }
                            }
                            // The panel is redrawn whether or not the fetch succeeded; only the
                            // toast text differs.
                            RefleshData();
                            if (result)
                            {
                                CommonUiUtil.ShowMsg(EasyRealNameAgent.ShowLoadingTransformParent, $"刷新实名成功：{des}");
                            }
                            else
                            {
                                CommonUiUtil.ShowMsg(EasyRealNameAgent.ShowLoadingTransformParent, $"刷新实名失败");
                            }
                        });

                    }

                });

                // The handler receives a flag, and only a true value opens the confirm dialog.
                LongTouch.touchSeconds = 10;
                LongTouch.onLongTouch += (a) =>
                {
                    if (a)
                    {
                        CommonUiUtil.ShowDialogWindow(EasyRealNameAgent.ShowLoadingTransformParent, Singleton<Localization>.Instance.GetNetLocalization("cloudsave/I_mul_tip6", "警告"), "是否要清空本地实名数据？重启游戏后会再次尝试获取实名数据", () =>
                        {
                            // Save runs after Clear, so the cleared state is what gets saved, and
                            // RefleshData then redraws the panel in its unverified state.
                            PlayerBirthNameData.Clear();
                            PlayerBirthNameData.Save();
                            CommonUiUtil.ShowMsg(EasyRealNameAgent.ShowLoadingTransformParent, $"实名数据清空成功");
                            RefleshData();
                        });
                    }
                };
            }
        }


        public static event Action AfterShowView;
        public static event Action AfterHideView;

        public override void ShowView(params object[] objects)
        {
            // The text is rebuilt before base.ShowView so the panel never appears with stale
            // content; the view is then pushed onto ViewManager and IsShowing is set.
            RefleshData();
            base.ShowView(objects);
            AfterShowView?.Invoke();
            ViewManager.PushView(this);
            IsShowing = true;
        }

        public override void HideView(params object[] objects)
        {
            base.HideView(objects);
            AfterHideView?.Invoke();
            ViewManager.RemoveView(this);
            IsShowing = false;
        }

        /// <summary>
        /// Builds the text from three exclusive cases checked in order: pending, verified,
        /// otherwise unverified, so pending wins even if IsVerified is also true. Verified minors
        /// also get monthly spending, plus daily play time when IsOpenPlayTimeAddition is on. The
        /// 渠道 source adds a red rich-text line. The re-verify button is shown only while
        /// CanChangeRealName is true, and its label switches on IsVerified.
        /// </summary>
        private void RefleshData()
        {
            var text = "";
            if (PlayerBirthNameData.IsPending)
            {
                text += "实名认证中，请耐心等待实名结果。";
            }
            else if (PlayerBirthNameData.IsVerified)
            {
                text += "实名信息：" + GetRealNameText() + "\n";
                if (!PlayerBirthNameData.IsAdult && RealNameConfig.Config.IsOpenPlayTimeAddition)
                {
                    text += "今日累计时间：" + GetPlayedTime() + "\n";
                }

                if (!PlayerBirthNameData.IsAdult)
                {
                    text += "本月累计消费：" + PlayTimePurchaseData.GetMonthPay().ToString() + "元\n";
                }

                text += GetStatusText();
            }
            else
            {
                text += "限制内容：您尚未进行实名认证，不能进行游戏体验、充值和付费消费。";
                if (RealNameConfig.Config.RealNameInfoFrom == RealNameInfoFrom.渠道)
                {
                    text += "\n<color=#ec4646>请前往渠道用户中心进行实名认证</color>";
                }
            }

            DecribeText.text = text;
            ReVerifyRealNameBtn.gameObject.SetActive(PlayerBirthNameData.CanChangeRealName);
            ReVerifyRealNameBtn.GetComponentInChildren<Text>().text = PlayerBirthNameData.IsVerified ? "重新实名认证" : "实名认证";
        }

        /// <summary>
        /// Seconds accumulated since the last timed refresh.
        /// </summary>
        float time = 0;
        private void Update()
        {
            time += Time.deltaTime;
            // Example: with the default interval of 30, the panel redraws on the first frame after
            // 30 seconds, and the counter restarts from zero, dropping the overshoot.
            if (time > RefleshUIInterval)
            {
                time = 0;
                RefleshData();
            }
        }

        /// <summary>
        /// Editor and debug builds show a masked name with the age and the adult flag. Other builds
        /// show only adult or minor, decided by comparing Age with the configured AgeOfAdult rather
        /// than by IsAdult.
        /// </summary>
        private string GetRealNameText()
        {
            if (PlayerBirthNameData.IsVerified)
            {
                if (Application.isEditor || Debug.isDebugBuild)
                {
                    // An empty name cannot go through Substring(0, 1), so this case falls back to
                    // the adult or minor label alone.
                    if (string.IsNullOrEmpty(PlayerBirthNameData.Data.Name))
                    {
                        if (!PlayerBirthNameData.IsAdult)
                        {
                            return "未成年";
                        }
                        else
                        {
                            return "成年";
                        }
                    }
                    // Masking keeps the first character and pads with '*' to the full length; for
                    // example, a three-character name becomes its first character plus "**".
                    return $"内网：{PlayerBirthNameData.Data.Name.Substring(0, 1).PadRight(PlayerBirthNameData.Data.Name.Length, '*')}" +
                                $"({PlayerBirthNameData.Age}周岁)  外网：{(PlayerBirthNameData.IsAdult ? "成年" : "未成年")}";
                }
                else
                {
                    if (PlayerBirthNameData.Age < RealNameConfig.Config.AgeOfAdult)
                    {
                        return "未成年";
                    }
                    else
                    {
                        return "成年";
                    }
                }
            }
            else
            {
                return "未登记";
            }
        }

        private string GetPlayedTime()
        {
            // The daily play time is read as seconds, wrapped in a TimeSpan and formatted by
            // TimeUtil.
            return TimeUtil.ToReadableString(TimeSpan.FromSeconds(PlayTimePurchaseData.GetDailyPlayTime()));
        }

        /// <summary>
        /// Status line: minors get the fixed play-window notice and adults a normal status.
        /// </summary>
        private string GetStatusText()
        {
            if (!PlayerBirthNameData.IsVerified)
            {
                return "未实名认证";
            }

            if (!PlayerBirthNameData.IsAdult)
            {
                return "未成年用户，只能在周五、周六、周日和法定节假日的20时至21时进行游戏";
            }
            else
            {
                return "正常";
            }
        }

        /// <summary>
        /// Key shared by FreshFreezeTime, CheckFrequent and GetDateCache, so all three act on the
        /// same record.
        /// </summary>
        const string ForceFetchRealNameDataTag = "ForceFetchRealNameData";

        /// <summary>
        /// calledFrom is assigned before ShowView so it is in place for the re-verify button; the
        /// default empty string is passed through unchanged.
        /// </summary>
        public static AdditionInfoView ShowInfo(string calledFrom = "")
        {
            var view = UnityRealNameUiUtil.GetView<AdditionInfoView>();
            view.calledFrom = calledFrom;
            view.ShowView();
            return view;
        }

        /// <summary>
        /// Hides the instance that GetView finds or creates, so calling this when the view was
        /// never opened instantiates it first.
        /// </summary>
        public static AdditionInfoView HideInfo()
        {
            var view = UnityRealNameUiUtil.GetView<AdditionInfoView>();
            view.HideView();
            return view;
        }
    }
}
