// Stand-in for the studio's BraroNia real-name SDK window calls (BraroNia.RealName.UI): the SDK opens the game's own
// real-name views (UnityRealName.UI.*), found by name as the SDK cannot reference the game.
using System;
using System.Reflection;
using UnityEngine;

namespace BraroNia.RealName.UI
{
    public class RealNameUiUtil
    {
        protected RealNameUiUtil() { }

        public static void ShowRealNameWindow(string calledFrom) =>
            CallGameView("UnityRealName.UI.VerifyRealNameView", "ShowRealNameView", calledFrom);

        public static void HideRealNameWindow() =>
            CallGameView("UnityRealName.UI.VerifyRealNameView", "HideRealNameView");

        internal static void CallGameView(string typeName, string method, params object[] args)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var m = asm.GetType(typeName)?.GetMethod(method, BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
                if (m == null) continue;
                try { m.Invoke(null, args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                return;
            }
            Debug.Log("[BraroNia] no view " + typeName + "." + method);
        }
    }

    // Holder so that PlayerData.PlayerBirthNameData (as RealNameInfoBtn and RealNameGuideView write it) names the record.
    public static class PlayerData
    {
        public class PlayerBirthNameData : global::BraroNia.RealName.PlayerData.PlayerBirthNameData { PlayerBirthNameData() { } }
    }
}
