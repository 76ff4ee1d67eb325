// Stand-in for the studio's BraroNia real-name SDK agent (BraroNia.RealName.EasyRealNameAgent), local and without a
// server: verification checks the ID's form and saves the birth date; unverified players may neither play nor pay;
// with no play-hour calendar here, verified minors may neither play (while play-time rules are on) nor pay, and a
// verification that leaves the player unable to play shows the game's tip window with its forced quit.
using System;
using System.Threading.Tasks;
using BraroNia.RealName.Config;
using BraroNia.RealName.PlayerData;
using BraroNia.RealName.Sundry;
using BraroNia.RealName.UI;
using BraroNia.UI;
using BraroNia.Utils;
using UnityEngine;

namespace BraroNia.RealName
{
    public class EasyRealNameAgent
    {
        protected EasyRealNameAgent() { }

        public const string OperateRealName = "realname";
        public const string OperatePlayTime = "playtime";

        public static bool IsInit { get; internal set; }
        public static bool IsPauseLogic { get; private set; }
        public static DateTime LastLocalTime { get; set; } = DateTime.MinValue;

        public static Transform ShowLoadingTransformParent
        {
            get
            {
                var go = GameObject.Find("RealNameCanvas");
                return go != null ? go.transform : null;
            }
        }

        public static void PauseLogic() { IsPauseLogic = true; }
        public static void ResumeLogic() { IsPauseLogic = false; }

        static RealNameConfig Config => RealNameConfig.Config;

        public static (bool canOperate, string operateId, long remainTimeSpan) CanPlay()
        {
            if (!Config.IsOpenRealNameTotalFunction) return (true, null, 0);
            if (!PlayerBirthNameData.IsVerified) return (false, OperateRealName, 0);
            if (PlayerBirthNameData.IsAdult || !Config.IsOpenPlayTimeAddition) return (true, null, 0);
            return (false, OperatePlayTime, 0);
        }

        public static (bool, string, float) CanPurchase(float amount, bool isDebug = false)
        {
            if (!Config.IsOpenRealNameTotalFunction) return (true, "", float.MaxValue);
            if (!PlayerBirthNameData.IsVerified) return (false, "您尚未进行实名认证，不能进行充值付费。", 0f);
            if (PlayerBirthNameData.IsAdult) return (true, "", float.MaxValue);
            return (false, "根据国家规定，您暂时无法进行充值付费。", 0f);
        }

        public static void AddPurchase(float amount) => PlayTimePurchaseData.AddPay(amount);

        public static Task<(bool, string)> VerifyRealNameInfo(string name, string id, RealNameVerifyStrategy.IdentifyType type)
        {
            var result = Verify(name, id, type);
            if (!result.Item1) CommonUiUtil.ShowMsg(ShowLoadingTransformParent, result.Item2);
            else if (!CanPlay().canOperate)
            {
                // The form closes when the answer comes back: the tips show on the next frame.
                Action tips = null;
                tips = () => { Engine.FrameUpdate -= tips; ShowPlayTimeTips(); };
                Engine.FrameUpdate += tips;
            }
            return Task.FromResult(result);
        }

        internal static void ShowPlayTimeTips() =>
            RealNameUiUtil.CallGameView("UnityRealName.UI.CommonAdditionTips", "ShowTips",
                "根据国家新闻出版署规定，未成年人只能在周五、周六、周日和法定节假日的20时至21时进行游戏。", true);

        static (bool, string) Verify(string name, string id, RealNameVerifyStrategy.IdentifyType type)
        {
            var today = RealNameSundry.Now;
            if (string.IsNullOrWhiteSpace(name)) return (false, "请输入姓名");
            if (type != RealNameVerifyStrategy.IdentifyType.CN_IdentityCard || (type & Config.SupportIdentifyType) == 0) return (false, "不支持的证件类型");
            if (!RealNameVerifyStrategy.TryParseCNId(id?.Trim(), today, out var birth)) return (false, "身份证号码格式错误");
            if (!PlayerBirthNameData.CanChangeRealName) return (false, "当前实名修改次数已达到上限");
            var data = PlayerBirthNameData.Data;
            if (PlayerBirthNameData.IsVerified) data.ChangedCount++;
            data.Name = name.Trim();
            data.BirthUnix = birth.Date.Unix();
            data.PendingData = default;
            PlayerBirthNameData.Save();
            return (true, "");
        }

        // There is no server to fetch from: the local record stands and the fetch fails.
        public static Task<(bool, string)> GetRealNameInfo(string accountId, bool force = false) =>
            Task.FromResult((false, "无法连接实名服务器"));
    }
}
