// Stand-in for the studio's ChillyRoom real-name SDK start-up (RealNameProgram): sets up the game's common UI agent,
// marks the agent ready and, with no verified record, opens the game's real-name guide and window; a verified minor
// who may not play gets the game's tip window.
using BraroNia.RealName;
using BraroNia.RealName.Config;
using BraroNia.RealName.PlayerData;
using BraroNia.RealName.UI;

namespace ChillyRoom.Common
{
    public class RealNameProgram
    {
        static RealNameProgram instance;
        public static RealNameProgram Instance => instance ??= new RealNameProgram();
        public static bool IsInit { get; private set; }

        public void Init()
        {
            if (IsInit) return;
            IsInit = true;
            RealNameUiUtil.CallGameView("UnityCommon.Util.CommonAgent", "Init");
            BraroNia.RealName.EasyRealNameAgent.IsInit = true;
            if (RealNameConfig.Config.OpenDebugWindow)
                RealNameUiUtil.CallGameView("UnityRealName.Example.RealNameDebug", "get_Inst");
            if (!RealNameConfig.Config.IsOpenRealNameTotalFunction) return;
            if (!PlayerBirthNameData.IsVerified)
            {
                RealNameUiUtil.CallGameView("RealNameGuideView", "ShowGuideView");
                RealNameUiUtil.ShowRealNameWindow("Init");
            }
            else if (!BraroNia.RealName.EasyRealNameAgent.CanPlay().canOperate)
                BraroNia.RealName.EasyRealNameAgent.ShowPlayTimeTips();
        }
    }
}
