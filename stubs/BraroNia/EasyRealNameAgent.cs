// Stand-in for the studio's BraroNia real-name SDK agent (BraroNia.RealName.EasyRealNameAgent), local and without a
// server: verification checks the ID's form and saves the birth date; unverified players may neither play nor pay;
// minors play Fri-Sun 20:00-21:00 and pay within the limits the game's guide text states; adults are free.
using System;
using System.Threading.Tasks;
using BraroNia.RealName.Config;
using BraroNia.RealName.PlayerData;
using BraroNia.RealName.Sundry;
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
            var now = RealNameSundry.Now;
            bool day = now.DayOfWeek == DayOfWeek.Friday || now.DayOfWeek == DayOfWeek.Saturday || now.DayOfWeek == DayOfWeek.Sunday;
            if (day && now.Hour == 20) return (true, null, (long)(now.Date.AddHours(21) - now).TotalSeconds);
            return (false, OperatePlayTime, 0);
        }

        public static (bool, string, float) CanPurchase(float amount, bool isDebug = false)
        {
            if (!Config.IsOpenRealNameTotalFunction) return (true, "", float.MaxValue);
            if (!PlayerBirthNameData.IsVerified) return (false, "您尚未进行实名认证，不能进行充值付费。", 0f);
            if (PlayerBirthNameData.IsAdult) return (true, "", float.MaxValue);
            int age = PlayerBirthNameData.Age;
            if (!Config.CanChildrenPay || age < 8) return (false, "根据国家规定，您暂时无法进行充值付费。", 0f);
            float single = age < 16 ? 50f : 100f, month = age < 16 ? 200f : 400f;
            float remain = month - PlayTimePurchaseData.GetMonthPay();
            if (amount > single) return (false, $"根据国家规定，您单次充值金额不得超过{single}元。", remain);
            if (amount > remain) return (false, $"根据国家规定，您每月充值金额累计不得超过{month}元。", remain);
            return (true, "", remain);
        }

        public static void AddPurchase(float amount) => PlayTimePurchaseData.AddPay(amount);

        public static Task<(bool, string)> VerifyRealNameInfo(string name, string id, RealNameVerifyStrategy.IdentifyType type)
        {
            var result = Verify(name, id, type);
            if (!result.Item1) CommonUiUtil.ShowMsg(ShowLoadingTransformParent, result.Item2);
            return Task.FromResult(result);
        }

        static (bool, string) Verify(string name, string id, RealNameVerifyStrategy.IdentifyType type)
        {
            var today = RealNameSundry.Now;
            if (string.IsNullOrWhiteSpace(name)) return (false, "请输入姓名");
            if ((type & Config.SupportIdentifyType) == RealNameVerifyStrategy.IdentifyType.None) return (false, "不支持的证件类型");
            DateTime birth;
            if (type == RealNameVerifyStrategy.IdentifyType.CN_IdentityCard)
            {
                if (!RealNameVerifyStrategy.TryParseCNId(id?.Trim(), today, out birth)) return (false, "身份证号码格式错误");
            }
            else if (type == RealNameVerifyStrategy.IdentifyType.GAT_IdentityCard)
            {
                if (!RealNameVerifyStrategy.TryParseBirth(id?.Trim(), "yyyy/M/d", today, out birth)) return (false, "出生日期错误");
            }
            else return (false, "不支持的证件类型");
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
