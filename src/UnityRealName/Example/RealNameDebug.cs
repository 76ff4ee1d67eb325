/*
 * Draws an on-screen IMGUI debug panel for the real-name, play-time and purchase limits, shown in
 * the editor or when `RealNameConfig.Config.OpenDebugWindow` is set. `Awake` builds the fixed
 * button rectangles and textures once, and `OnGUI` lazily builds the 24pt styles before calling
 * `DrawDebugUtil` on every GUI event. `DrawDebugUtil` always draws the toggle, status and
 * countdown widgets; when expanded, it reads and writes `PlayerBirthNameData`,
 * `PlayTimePurchaseData`, `RealNameSundry.Now` and the server settings on every pass. A
 * `System.Timers.Timer`, created in `OnEnable` and started from the panel, advances
 * `RealNameSundry.Now` once per second while the continue-custom-time mode is on; its `Elapsed`
 * handler runs on a thread-pool thread rather than Unity's main thread.
 */
using System;
using System.Threading.Tasks;
using BraroNia;
using BraroNia.Base;
using BraroNia.Common;
using BraroNia.Data;
using BraroNia.Log;
using BraroNia.Net.Http;
using BraroNia.RealName;
using BraroNia.RealName.Config;
using BraroNia.RealName.PlayerData;
using BraroNia.RealName.Sundry;
using BraroNia.RealName.UI;
using BraroNia.Utils;
using UnityEngine;
using UnityEngine.UI;
using UnityRealName.UI;
using Random = UnityEngine.Random;

namespace UnityRealName.Example
{
    /// <summary>
    /// 实名Debug界面
    /// </summary>
    public class RealNameDebug : UnityCommon.Util.Singleton<RealNameDebug>
    {
        /// <summary>
        /// Flipped by the "实名Debug" button; while true the scroll panel is drawn.
        /// </summary>
        private bool isShowDebug;
        private bool isShowStatus;
        private Rect debugBtnRect;

        /// <summary>
        /// 展示实名信息Btn
        /// </summary>
        private Rect StatusBtnRect;
        /// <summary>
        /// 未实名红点
        /// </summary>
        private Rect StatusRedBtnRect;

        /// <summary>
        /// 剩余时间
        /// </summary>
        private Rect RemainTimeRect;
        private GUIStyle textGUIStyle;
        private GUIStyle btnGUIStyle;
        /// <summary>
        /// Two 1x1 textures filled in `GuiInit`: `t1` green for the button background when the
        /// agent is initialised, `t2` red for the uninitialised background and the unverified dot.
        /// </summary>
        private Texture2D t1, t2;


        private string payAmountStr;
        private string birthDataStr;
        private string playTimePurchaseDataStr;
        private Vector2 debugAreaRect1Vector2, debugAreaRect2Vector2;

        private string SetRealNameAgeStr;
        private string SetRealNamePlayTimeStr;

        private bool IsSetRealNameAgeToggle;
        private bool IsSetRealNamePlayTimeToggle;
        private bool IsSetRealNameVisitorPlayTimeToggle;
        /// <summary>
        /// While true, every GUI pass overwrites `RealNameSundry.Now` with `DateTime.MaxValue` and
        /// turns off `continueCustomTime`.
        /// </summary>
        private bool normalRunTime = true;
        private string NowLoginStr;
        private string SetSdkStr;
        /// <summary>
        /// Multiplier applied to elapsed seconds in `OnTick`; the panel clamps it to at least 1.
        /// </summary>
        private int setTimeSpeed = 1;

        /// <summary>
        /// Runs once, so the rectangles are computed from the screen height at startup and do not
        /// follow later resolution changes.
        /// </summary>
        private void Awake()
        {
            if (Application.isEditor ||
                RealNameConfig.Config.OpenDebugWindow)
            {
                GuiInit();
            }
        }

        private bool PauseLogic;
        private GUIStyle textFieldMidLeft24Layout;
        private GUIStyle buttonMidCenter24Layout;
        private GUIStyle toggleMiddleCenter24Layout;
        private GUIStyle lableMiddleLeft24Layout;

        /// <summary>
        /// Unity only allows `GUI.skin` to be read inside `OnGUI`, which is why the styles are
        /// built here on first use instead of in `Awake`.
        /// </summary>
        private void OnGUI()
        {
            if (!Application.isEditor)
            {
                if (!RealNameConfig.Config.OpenDebugWindow)
                {
                    return;
                }
            }

            //如果样式为null则初始化
            if (textFieldMidLeft24Layout == null)
            {
                textFieldMidLeft24Layout = new GUIStyle(GUI.skin.textField);
                textFieldMidLeft24Layout.fontSize = 24;
                textFieldMidLeft24Layout.alignment = TextAnchor.MiddleLeft;
            }

            if (buttonMidCenter24Layout == null)
            {
                buttonMidCenter24Layout = new GUIStyle(GUI.skin.button);
                buttonMidCenter24Layout.fontSize = 24;
                buttonMidCenter24Layout.alignment = TextAnchor.MiddleCenter;
            }

            if (toggleMiddleCenter24Layout == null)
            {
                toggleMiddleCenter24Layout = new GUIStyle(GUI.skin.toggle);
                toggleMiddleCenter24Layout.fontSize = 24;
                toggleMiddleCenter24Layout.alignment = TextAnchor.MiddleCenter;
            }

            if (lableMiddleLeft24Layout == null)
            {
                lableMiddleLeft24Layout = new GUIStyle(GUI.skin.label);
                lableMiddleLeft24Layout.fontSize = 24;
                lableMiddleLeft24Layout.alignment = TextAnchor.MiddleLeft;
            }

            DrawDebugUtil();
        }

        /// <summary>
        /// When true the timer is enabled and `RealNameSundry.Now` keeps advancing from the value
        /// typed into the panel.
        /// </summary>
        private bool continueCustomTime = false;
        /// <summary>
        /// Wall-clock baseline for `OnTick`, set when the timer starts and after every tick.
        /// </summary>
        private DateTime lastFreezeDateTime;

        private System.Timers.Timer timer = null;
        /// <summary>
        /// The timer is created disabled with a 1000 ms interval; the panel enables it only in
        /// continue-custom-time mode.
        /// </summary>
        private void OnEnable()
        {
            timer = new System.Timers.Timer(1000);
            timer.Elapsed += OnTick;
        }

        private void OnTick(object source, System.Timers.ElapsedEventArgs e)
        {
            // `.Seconds` is the seconds component (0–59) of the wall-clock gap, not the total;
            // with a 1.0 s gap and speed 3 this gives 3, and a gap under one second gives 0, which
            // the next line raises to 1.
            var second = (DateTime.Now - lastFreezeDateTime).Seconds * setTimeSpeed;
            second = Mathf.Max(1, second);
            RealNameSundry.Now = RealNameSundry.Now.AddSeconds(second);

            // Resetting the baseline makes each tick measure only the time since the previous
            // tick.
            lastFreezeDateTime = DateTime.Now;
        }


        /// <summary>
        /// The timer is disposed here and a fresh one is made by the next `OnEnable`.
        /// </summary>
        private void OnDisable()
        {
            timer.Enabled = false;
            timer.Dispose();
        }

        /// <summary>
        /// gui样式初始化
        /// </summary>
        private void GuiInit()
        {
            // All rectangles hang off the left edge relative to the vertical middle: debug button
            // 100 px below it, status button 152 px above, countdown 252 px above, and the 8x8 dot
            // at x=98 straddling the status button's top-right corner.
            debugBtnRect =
                new Rect(0,
                    Screen.height / 2 + 100, 100, 100);

            StatusBtnRect =
                new Rect(0,
                    Screen.height / 2 - 152, 100, 100);
            StatusRedBtnRect =
                new Rect(98,
                    Screen.height / 2 - 152, 8, 8);

            RemainTimeRect =
                new Rect(0,
                    Screen.height / 2 - 252, 300, 100);

            // Both textures are 1x1, so the loops below set exactly one pixel each.
            t1 = new Texture2D(1, 1);
            t2 = new Texture2D(1, 1);
            for (int i = 0; i < t1.width; i++)
            {
                for (int j = 0; j < t1.height; j++)
                {
                    t1.SetPixel(i, j, new Color(0x4e / 255f, 0x8d / 255f, 0x7c / 255f)); //绿色
                    t2.SetPixel(i, j, new Color(1, 0, 0)); //红色
                }
            }

            // `Apply` uploads the `SetPixel` changes to the GPU; without it the textures would not
            // show the chosen colours.
            t1.Apply();
            t2.Apply();

            // A blank `GUIStyle` rather than a skin copy, so the buttons show only the flat
            // background, white text and 35pt font.
            btnGUIStyle = new GUIStyle();
            btnGUIStyle.normal.background = t1; //设置图片
            btnGUIStyle.normal.textColor = new Color(1, 1, 1);
            btnGUIStyle.fontSize = 35;
        }
        /// <summary>
        /// 实名Debug的UI绘制
        /// </summary>
        private void DrawDebugUtil()
        {
            // The button colour doubles as an indicator: green once `EasyRealNameAgent.IsInit` is
            // true, red before.
            btnGUIStyle.normal.background = EasyRealNameAgent.IsInit ? t1 : t2;
            if (GUI.Button(debugBtnRect, "实名\nDebug", btnGUIStyle))
            {
                isShowDebug = !isShowDebug;
            }

            //展示/隐藏Status
            if (GUI.Button(StatusBtnRect, "实名\n状态", btnGUIStyle))
            {
                // The status button shows or hides the `AdditionInfoView` depending on its current
                // `Active` state.
                var view = UnityRealNameUiUtil.GetView<AdditionInfoView>();
                if (view.Active)
                {
                    view.HideView();
                }
                else
                {
                    view.ShowView();
                }
            }

            // The red dot is drawn on every pass while the player is not verified.
            if (!PlayerBirthNameData.IsVerified)
            {
                //红点
                GUI.DrawTexture(StatusRedBtnRect, t2);
            }
            //剩余时间
            {
                // The countdown appears only when the whole feature, the play-time limit and the
                // countdown display are enabled and the player is not an adult.
                if (
                    RealNameConfig.Config.IsOpenRealNameTotalFunction &&
                    RealNameConfig.Config.IsOpenPlayTimeAddition &&
                    !PlayerBirthNameData.IsAdult &&
                    RealNameConfig.Config.IsShowCountDown)
                {
                    // `CanPlay` is polled every 100th frame, or immediately while `canPlay` still
                    // equals its default `(false, null, 0)`, as it does on the first draw; because
                    // `OnGUI` runs several times per frame, a qualifying frame may poll more than
                    // once.
                    if (Time.frameCount % 100 == 0 ||
                        (!canPlay.canOperate &&
                         canPlay.operateId == null &&
                         canPlay.remainTimeSpan == 0))
                    {
                        canPlay = EasyRealNameAgent.CanPlay();
                    }

                    // `remainTimeSpan` is in seconds, e.g. 5400 becomes a 1.5-hour `TimeSpan`
                    // before formatting.
                    GUI.TextField(RemainTimeRect,
                        "剩余时间：" + TimeSpan.FromSeconds(canPlay.remainTimeSpan).ToReadableString(),
                        textFieldMidLeft24Layout);
                }
            }

            if (isShowDebug)
            {
                debugAreaRect1Vector2 = GUILayout.BeginScrollView(debugAreaRect1Vector2);
                GUILayout.BeginVertical();

                GUILayout.BeginHorizontal();

                payAmountStr = GUILayout.TextField(payAmountStr, textFieldMidLeft24Layout, GUILayout.Width(200),
                    GUILayout.Height(80));
                // Text that fails to parse leaves `payAmount` at 0, so the button below does
                // nothing.
                float.TryParse(payAmountStr, out var payAmount);
                if (GUILayout.Button("尝试消费（默认消费成功）", buttonMidCenter24Layout, GUILayout.Width(300), GUILayout.Height(80)))
                {
                    if (payAmount > 0)
                    {
                        // `CanPurchase` returns a tuple whose first item decides success; only
                        // then is the amount recorded with `AddPurchase`.
                        var result = EasyRealNameAgent.CanPurchase(payAmount, true);
                        LogHelper.Instance.Log($"支付结果：{result}");
                        if (result.Item1)
                        {
                            //支付成功
                            EasyRealNameAgent.AddPurchase(payAmount);
                            LogHelper.Instance.Log($"增加消费 {payAmount}");
                        }
                    }
                }

                // While the age toggle is on, the typed age is re-applied on every pass; while it
                // is off, the text is reset from the stored age each pass, so typing only takes
                // effect with the toggle on.
                IsSetRealNameAgeToggle = GUILayout.Toggle(IsSetRealNameAgeToggle, "设置年龄",
                    toggleMiddleCenter24Layout, GUILayout.Width(200), GUILayout.Height(80));
                // Unparsable text yields 0, which `SetAge` stores as a `long.MaxValue` birth time.
                int.TryParse(SetRealNameAgeStr, out var ageInt);
                if (IsSetRealNameAgeToggle)
                {
                    SetAge(ageInt);
                }
                else
                {
                    SetRealNameAgeStr = PlayerBirthNameData.Age.ToString();
                }

                SetRealNameAgeStr = GUILayout.TextField(SetRealNameAgeStr, textFieldMidLeft24Layout, GUILayout.Width(150),
                    GUILayout.Height(80));

                // The pending flag is written back on every pass, keeping the tuple's other two
                // items unchanged.
                var isPending = GUILayout.Toggle(PlayerBirthNameData.IsPending, "是否实名中", toggleMiddleCenter24Layout);
                PlayerBirthNameData.Data.PendingData = (isPending, PlayerBirthNameData.Data.PendingData.Item2,
                    PlayerBirthNameData.Data.PendingData.Item3);

                // Saved on every GUI pass while the panel is open, including the toggle and age
                // writes above.
                PlayerBirthNameData.Save();
                if (GUILayout.Button("清空实名缓存", buttonMidCenter24Layout, GUILayout.Width(200), GUILayout.Height(80)))
                {
                    PlayerBirthNameData.Clear();
                }

                if (GUILayout.Button("清空本地检测计次缓存", buttonMidCenter24Layout, GUILayout.Width(300), GUILayout.Height(80)))
                {
                    RealNameSundry.LocalCheckChangedCount = 0;
                }

                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();

                IsSetRealNamePlayTimeToggle = GUILayout.Toggle(IsSetRealNamePlayTimeToggle, "设置游戏时间",
                    toggleMiddleCenter24Layout, GUILayout.Width(200), GUILayout.Height(80));
                // Same pattern as the age controls: the toggle applies the typed play time each
                // pass, otherwise the field mirrors `GetDailyPlayTime`.
                int.TryParse(SetRealNamePlayTimeStr, out var timeLong);
                if (IsSetRealNamePlayTimeToggle)
                {
                    PlayTimePurchaseData.SetPlayTime(timeLong);
                }
                else
                {
                    SetRealNamePlayTimeStr = PlayTimePurchaseData.GetDailyPlayTime().ToString();
                }

                SetRealNamePlayTimeStr = GUILayout.TextField(SetRealNamePlayTimeStr, textFieldMidLeft24Layout, GUILayout.Width(300),
                    GUILayout.Height(80));

                if (GUILayout.Button("清空时间和支付缓存", buttonMidCenter24Layout, GUILayout.Width(250), GUILayout.Height(80)))
                {
                    PlayTimePurchaseData.Clear();
                }

                if (GUILayout.Button("清空本地缓存最大年龄", buttonMidCenter24Layout, GUILayout.Width(250), GUILayout.Height(80)))
                {
                    PlayerBirthNameData.MaxCacheAge = 0;
                }

                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                //自定义设置流动时间
                GUILayout.Label(continueCustomTime ? "设定流动时间：" : normalRunTime ?  "当前时间：" : "暂停时间：",
                    lableMiddleLeft24Layout, GUILayout.Width(150));
                // Each pass redraws six fields from `RealNameSundry.Now` and rebuilds it from
                // their parsed values; unparsable fields become 0 before the range folding below.
                int.TryParse(
                    GUILayout.TextField(RealNameSundry.Now.Year.ToString(), textFieldMidLeft24Layout, GUILayout.Width(100)),
                    out var year);
                GUILayout.Label(":", lableMiddleLeft24Layout, GUILayout.Width(8));
                int.TryParse(
                    GUILayout.TextField(RealNameSundry.Now.Month.ToString(), textFieldMidLeft24Layout, GUILayout.Width(50)),
                    out var month);
                // Month is folded into 1–12: 13 becomes 0, and 0 is raised to 1.
                month %= 13;
                month = Mathf.Max(1, month);
                GUILayout.Label(":", lableMiddleLeft24Layout, GUILayout.Width(8));
                int.TryParse(
                    GUILayout.TextField(RealNameSundry.Now.Day.ToString(), textFieldMidLeft24Layout, GUILayout.Width(50)),
                    out var day);
                // Day is folded the same way into 1–31; 32 becomes 0 and is raised to 1.
                day %= 32;
                day = Mathf.Max(1, day);
                GUILayout.Label(":", lableMiddleLeft24Layout, GUILayout.Width(8));
                int.TryParse(
                    GUILayout.TextField(RealNameSundry.Now.Hour.ToString(), textFieldMidLeft24Layout, GUILayout.Width(50)),
                    out var hour);
                // Hour, minute and second only wrap (24 becomes 0, 60 becomes 0), since 0 is valid
                // for them.
                hour %= 24;
                GUILayout.Label(":", lableMiddleLeft24Layout, GUILayout.Width(8));
                int.TryParse(
                    GUILayout.TextField(RealNameSundry.Now.Minute.ToString(), textFieldMidLeft24Layout, GUILayout.Width(50)),
                    out var minute);
                minute %= 60;
                GUILayout.Label(":", lableMiddleLeft24Layout, GUILayout.Width(8));
                int.TryParse(
                    GUILayout.TextField(RealNameSundry.Now.Second.ToString(), textFieldMidLeft24Layout, GUILayout.Width(50)),
                    out var second);
                second %= 60;
                // Writing `RealNameSundry.Now` here is what freezes time: without the timer it
                // keeps this typed value until edited.
                RealNameSundry.Now = new DateTime(year, month, day, hour, minute, second);
                
                normalRunTime =  GUILayout.Toggle(normalRunTime,normalRunTime ? "暂停时间" : "正常流动时间",
                    toggleMiddleCenter24Layout, GUILayout.Width(200));
                if (normalRunTime )
                {
                    // In normal mode the rebuilt value is discarded and replaced by
                    // `DateTime.MaxValue` on every pass.
                    RealNameSundry.Now = DateTime.MaxValue;
                    continueCustomTime = false;
                }
               
                continueCustomTime = GUILayout.Toggle(continueCustomTime, "继续暂停时间", toggleMiddleCenter24Layout,
                    GUILayout.Width(200));
                // Turning on continue mode switches off normal mode and starts the timer,
                // resetting the baseline only when the timer was stopped, so repeated passes do
                // not reset it.
                if (continueCustomTime)
                {
                    normalRunTime = false;
                    if (!timer.Enabled)
                    {
                        lastFreezeDateTime = DateTime.Now;
                        timer.Enabled = true;
                    }
                }
                else
                {
                    timer.Enabled = false;
                }
                if (continueCustomTime)
                {
                    GUILayout.Label("流速：", lableMiddleLeft24Layout, GUILayout.Width(80));
                    // A failed parse writes 0 into `setTimeSpeed`, which the next line raises to
                    // 1.
                    int.TryParse(
                        GUILayout.TextField(setTimeSpeed.ToString(), textFieldMidLeft24Layout, GUILayout.Width(30)),
                        out setTimeSpeed);
                    setTimeSpeed = Mathf.Max(1, setTimeSpeed);
                }

                // Sets `EasyRealNameAgent.LastLocalTime` to the current (possibly custom) time.
                if (GUILayout.Button("清除检测时间回退缓存", buttonMidCenter24Layout, GUILayout.Height(80)))
                {
                    EasyRealNameAgent.LastLocalTime = RealNameSundry.Now;
                }

                if (GUILayout.Button("关闭实名界面", buttonMidCenter24Layout, GUILayout.Height(80)))
                {
                    RealNameUiUtil.HideRealNameWindow();
                }

                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();

                // The SDK address is empty until `SdkSvr` is set; the login line is omitted while
                // `LoginIP` is empty.
                string sdkSvrStr = BaseApi.Instance.SdkSvr == null ? string.Empty : $"{BaseApi.Instance.SdkSvr.IP}:{BaseApi.Instance.SdkSvr.Port}";
                string loginSvrStr = string.IsNullOrEmpty(BaseApi.Instance.LoginIP) ?
                    string.Empty :
                    $"当前连接登陆服：{BaseApi.Instance.LoginIP}:{BaseApi.Instance.LoginPort}\n";
                NowLoginStr = loginSvrStr +
                              $"sdk服：{sdkSvrStr}\n" +
                              $"账户类型{RealNameSundry.AccountId}";
                // The text is rebuilt from `BaseApi` on every pass, so anything typed into this
                // field is discarded on the next one.
                NowLoginStr = GUILayout.TextField(NowLoginStr, textFieldMidLeft24Layout, GUILayout.Width(200),
                    GUILayout.Height(80));

                SetSdkStr = GUILayout.TextField(SetSdkStr, textFieldMidLeft24Layout, GUILayout.Width(300),
                    GUILayout.Height(80));
                if (GUILayout.Button("设置登陆服并重新拉取sdk服", buttonMidCenter24Layout, GUILayout.Width(350),
                        GUILayout.Height(80)))
                {
                    // The returned `Task` is not awaited, so the GUI keeps drawing while the SDK
                    // server lookup runs.
                    SetLoginSvrFetchSdkSvr();
                }

                // The button label follows `EasyRealNameAgent.IsPauseLogic`, which is re-read on
                // every pass rather than kept locally.
                PauseLogic = EasyRealNameAgent.IsPauseLogic;
                if (GUILayout.Button(PauseLogic ? "继续实名逻辑" : "暂停实名逻辑", buttonMidCenter24Layout, GUILayout.Height(80)))
                {
                    PauseLogic = !PauseLogic;
                    if (PauseLogic)
                    {
                        EasyRealNameAgent.PauseLogic();
                    }
                    else
                    {
                        EasyRealNameAgent.ResumeLogic();
                    }
                }
                GUILayout.EndHorizontal();
                GUILayout.EndVertical();

                GUILayout.BeginVertical();
                GUILayout.BeginHorizontal();
                // Both saved data files are re-read and shown on every pass, so edits in these
                // text areas do not persist.
                birthDataStr = "实名数据：\n" + DataHelper.Instance.ReadFile(PlayerBirthNameData.AllDataPath);
                birthDataStr += "\n设备码：" + CommonWrapper.Wrapper.ChannelName_DeviceId;
                birthDataStr += "\n渠道名：" + CommonConfig.Config.ChannelName;
                birthDataStr += "\n游戏名：" + CommonConfig.Config.GameName;
                birthDataStr += "\n版本号：" + CommonConfig.Config.GameVersion;
                playTimePurchaseDataStr =
                    "游戏时间和购买数据：\n" + DataHelper.Instance.ReadFile(PlayTimePurchaseData.AllDataPath);
                birthDataStr = GUILayout.TextArea(birthDataStr, textFieldMidLeft24Layout);
                playTimePurchaseDataStr = GUILayout.TextArea(playTimePurchaseDataStr, textFieldMidLeft24Layout);

                GUILayout.EndHorizontal();
                GUILayout.EndVertical();
                GUILayout.EndScrollView();
            }
        }

        /// <summary>
        /// Cached result of `EasyRealNameAgent.CanPlay`, refreshed by the polling condition in
        /// `DrawDebugUtil`.
        /// </summary>
        private (bool canOperate, string operateId, long remainTimeSpan) canPlay;

        /// <summary>
        /// For a positive age, stores midnight of the same calendar day `age` years before
        /// `RealNameSundry.Now` (for example, 18 gives that day eighteen years earlier); zero or
        /// negative stores `long.MaxValue`. Either way the data is saved.
        /// </summary>
        private void SetAge(int age)
        {
            if (age > 0)
            {
                var birthday = RealNameSundry.Now;
                birthday = birthday.AddYears(-age);
                PlayerBirthNameData.Data.BirthUnix = birthday.Date.Unix();
            }
            else
            {
                PlayerBirthNameData.Data.BirthUnix = long.MaxValue;
            }

            PlayerBirthNameData.Save();
        }

        /// <summary>
        /// Parses `SetSdkStr` into an IP and port, and proceeds only if either differs from default
        /// and the IP is non-empty. It stores the pair as the login server, then asks that login
        /// server for the SDK server and stores the result.
        /// </summary>
        private async Task SetLoginSvrFetchSdkSvr()
        {
            var (ip, port) = SetSdkStr.ParseToIP_Port();
            if (ip != default || port != default)
            {
                if (!string.IsNullOrEmpty(ip))
                {
                    BaseApi.Instance.SetSvrData(BaseApi.ServerType.Login, (ip, port));
                    var sdkSvr = await BaseApi.Instance.GetSvrIpFromLogin(BaseApi.ServerType.Sdk);
                    BaseApi.Instance.SetSvrData(BaseApi.ServerType.Sdk, sdkSvr);
                }
            }
        }
    }
}
