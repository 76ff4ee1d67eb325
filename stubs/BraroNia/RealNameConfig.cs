// Stand-in for the studio's BraroNia real-name SDK settings (BraroNia.RealName.Config): real-name checks on, minors'
// play-time rules on, minors may not pay, verification through the in-game form (坤易), mainland ID cards only.
namespace BraroNia.RealName.Config
{
    public class RealNameInfoFrom
    {
        public static readonly RealNameInfoFrom 坤易 = new RealNameInfoFrom("坤易");
        public static readonly RealNameInfoFrom 渠道 = new RealNameInfoFrom("渠道");
        public static readonly RealNameInfoFrom AnyChannel = new RealNameInfoFrom("AnyChannel");
        readonly string name;
        protected RealNameInfoFrom(string name) { this.name = name; }
        public override string ToString() => name;
    }

    public class RealNameConfig
    {
        static RealNameConfig config;
        public static RealNameConfig Config => config ??= new RealNameConfig();
        protected RealNameConfig() { }

        public bool IsOpenRealNameTotalFunction { get; set; } = true;
        public bool IsOpenPlayTimeAddition { get; set; } = true;
        public bool IsShowCountDown { get; set; } = true;
        public bool CanChildrenPay { get; set; }
        public bool IsAdditionForceQuit { get; set; } = true;
        public string AdditionGotoSceneName { get; set; } = "";
        public bool CanChannelPullRealNameWindow { get; set; }
        public bool OpenDebugWindow { get; set; }
        public int AgeOfAdult { get; set; } = 18;
        public RealNameInfoFrom RealNameInfoFrom { get; set; } = RealNameInfoFrom.坤易;
        public RealNameVerifyStrategy.IdentifyType SupportIdentifyType { get; set; } = RealNameVerifyStrategy.IdentifyType.CN_IdentityCard;
    }
}
