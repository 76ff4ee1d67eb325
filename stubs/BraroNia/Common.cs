// Stand-in for the studio's BraroNia SDK, common part (BraroNia.Common): plain Singleton<T>, CommonConfig, CommonWrapper.
using UnityEngine;

namespace BraroNia.Common
{
    public class Singleton<T> where T : class, new()
    {
        static T instance;
        public static T Instance => instance ??= new T();
    }

    public class CommonConfig
    {
        static CommonConfig config;
        public static CommonConfig Config => config ??= new CommonConfig();
        public string ChannelName { get; set; } = "Local";
        public string GameName { get; set; } = "";
        public string GameVersion => Application.version;
    }

    // The game's UnityCommonWrapper overrides these; CommonAgent.Init installs it.
    public class CommonWrapper
    {
        static CommonWrapper wrapper;
        public static CommonWrapper Wrapper { get => wrapper ??= new CommonWrapper(); set => wrapper = value; }
        public virtual string DeviceId => SystemInfo.deviceUniqueIdentifier;
        public virtual string ChannelName_DeviceId => CommonConfig.Config.ChannelName + "_" + DeviceId;
        public virtual string LanguageCode => "";
        public virtual bool IsNetworkReachability => false;
    }
}
