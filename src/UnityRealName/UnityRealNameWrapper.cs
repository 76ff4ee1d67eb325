/*
 * Adapts the real-name wrapper: a login call only writes a log line, and a real-name request made
 * while not logged in asks for a login whose success callback retries the request if the channel
 * is then logged in but still lacks real-name data.
 */
using BraroNia.Common;
using BraroNia.Log;
using BraroNia.RealName;
using BraroNia.RealName.Wrapper;
using System;

namespace UnityRealName
{
    public class UnityRealNameWrapper : RealNameWrapper
    {
        public const string UnKnownName = "***";
        public const long AdultTicks = 31507200;

        public override void CallChannelLogin(Action afterLoginSuccessAction, Action afterLoginFailAction)
        {
            Singleton<LogHelper>.Instance.Log("CallChannelLogin");
        }

        public override void RequesetChannelRealName()
        {
            Singleton<LogHelper>.Instance.Log("RequesetChannelRealName");  
            if (!ChannelHasLogin)
            {
                CallChannelLogin(() =>
                {
                    if (ChannelHasLogin && !IsHasChannelRealNameData)
                    {
                        RequesetChannelRealName();
                    }
                },null);
            }
        }
    }
}
