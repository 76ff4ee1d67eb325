// Stand-in for the studio's ChillyRoom SDK real-name, UI, config and helper types: the same SDK as BraroNia under its
// other name; each type here is an empty subclass of the BraroNia stand-in, so both names share one implementation.
namespace ChillyRoom.Common
{
    public class Singleton<T> : BraroNia.Common.Singleton<T> where T : class, new() { }
}

namespace ChillyRoom.RealName
{
    public class EasyRealNameAgent : BraroNia.RealName.EasyRealNameAgent { EasyRealNameAgent() { } }
}

namespace ChillyRoom.RealName.Config
{
    public class RealNameConfig : BraroNia.RealName.Config.RealNameConfig { RealNameConfig() { } }
    public class RealNameInfoFrom : BraroNia.RealName.Config.RealNameInfoFrom { RealNameInfoFrom() : base(null) { } }
}

namespace ChillyRoom.RealName.PlayerData
{
    public class PlayerBirthNameData : BraroNia.RealName.PlayerData.PlayerBirthNameData { PlayerBirthNameData() { } }
    public class PlayTimePurchaseData : BraroNia.RealName.PlayerData.PlayTimePurchaseData { PlayTimePurchaseData() { } }
}

namespace ChillyRoom.RealName.UI
{
    public class RealNameUiUtil : BraroNia.RealName.UI.RealNameUiUtil { RealNameUiUtil() { } }
}

namespace ChillyRoom.RealName.Wrapper
{
    public class RealNameWrapper : BraroNia.RealName.Wrapper.RealNameWrapper { }
}

namespace ChillyRoom.UI
{
    public class CommonUiUtil : BraroNia.UI.CommonUiUtil { CommonUiUtil() { } }
}

namespace ChillyRoom.Services.Accounts.Utils
{
    public class CommonUiUtil : BraroNia.UI.CommonUiUtil { CommonUiUtil() { } }
}

namespace ChillyRoom.Localize
{
    public class Localization : BraroNia.Localize.Localization { }
}

namespace ChillyRoom.Resources
{
    public class ResourcesHelper : BraroNia.Resources.ResourcesHelper { }
}
