using BraroNia.Common;
using UnityCommon.Config;
using UnityCommon.UI;

namespace UnityCommon.Util
{
    /// <summary>
    /// Sets up the common library once: the Unity wrapper of the SDK and the UI agent that answers
    /// CommonUiUtil's events.
    /// </summary>
    public static class CommonAgent
    {
        private static bool _inited;

        public static void Init()
        {
            if (_inited)
            {
                return;
            }
            _inited = true;
            CommonWrapper.Wrapper = new UnityCommonWrapper();
            _ = Singleton<UnityCommonUiAgent>.Inst;
        }
    }
}
