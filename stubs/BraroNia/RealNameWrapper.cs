// Stand-in for the studio's BraroNia real-name SDK channel hook (BraroNia.RealName.Wrapper): no channel account here;
// the game's UnityRealNameWrapper overrides these.
using System;

namespace BraroNia.RealName.Wrapper
{
    public class RealNameWrapper
    {
        static RealNameWrapper wrapper;
        public static RealNameWrapper Wrapper { get => wrapper ??= new RealNameWrapper(); set => wrapper = value; }
        public virtual bool ChannelHasLogin => false;
        public virtual bool IsHasChannelRealNameData => false;
        public virtual void CallChannelLogin(Action afterLoginSuccessAction, Action afterLoginFailAction) => afterLoginFailAction?.Invoke();
        public virtual void RequesetChannelRealName() { }
    }
}
