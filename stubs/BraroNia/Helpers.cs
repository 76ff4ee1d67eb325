// Stand-in for the studio's BraroNia SDK helpers: LogHelper (Debug.Log), DataHelper (file read), Localization
// (net texts: the given default), ResourcesHelper (Resources.Load), BaseApi (no server).
using System.IO;
using System.Threading.Tasks;
using BraroNia.Common;
using UnityEngine;

namespace BraroNia.Log
{
    public class LogHelper : Singleton<LogHelper>
    {
        public void Log(string msg) => Debug.Log("[BraroNia] " + msg);
    }
}

namespace BraroNia.Data
{
    public class DataHelper : Singleton<DataHelper>
    {
        public string ReadFile(string path) => File.Exists(path) ? File.ReadAllText(path) : "";
    }
}

namespace BraroNia.Localize
{
    public class Localization : Singleton<Localization>
    {
        public string GetNetLocalization(string key, string defaultValue) => defaultValue;
    }
}

namespace BraroNia.Resources
{
    public class ResourcesHelper : Singleton<ResourcesHelper>
    {
        public T Load<T>(string path) where T : Object => global::UnityEngine.Resources.Load<T>(path);
    }
}

namespace BraroNia.Base
{
    public class SvrData
    {
        public string IP;
        public int Port;
    }
}

namespace BraroNia.Net.Http
{
    // No server here: addresses are only held; asking the login server answers nothing.
    public class BaseApi : Singleton<BaseApi>
    {
        public enum ServerType { Login, Sdk }
        public BraroNia.Base.SvrData SdkSvr { get; private set; }
        public string LoginIP { get; private set; }
        public int LoginPort { get; private set; }

        public void SetSvrData(ServerType type, (string ip, int port) svr)
        {
            if (type == ServerType.Login) { LoginIP = svr.ip; LoginPort = svr.port; }
            else SdkSvr = string.IsNullOrEmpty(svr.ip) ? null : new BraroNia.Base.SvrData { IP = svr.ip, Port = svr.port };
        }

        public Task<(string ip, int port)> GetSvrIpFromLogin(ServerType type) => Task.FromResult<(string, int)>(default);
    }
}
