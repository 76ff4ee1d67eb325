// Stand-in for Steamworks.NET (SteamAPI, AppId_t): there is no Steam client here, so Init fails and no relaunch is asked.
namespace Steamworks
{
    public struct AppId_t
    {
        public uint m_AppId;
        public AppId_t(uint value) { m_AppId = value; }
        public override string ToString() => m_AppId.ToString();
    }

    public static class SteamAPI
    {
        public static bool RestartAppIfNecessary(AppId_t unOwnAppID) => false;
        public static bool Init() => false;
    }
}
