// Stand-in for the studio's BraroNia SDK UI bridge (BraroNia.UI.CommonUiUtil): the SDK raises these events and the
// game's UnityCommonUiAgent draws them; with no handler a message goes to the log.
using System;
using UnityEngine;

namespace BraroNia.UI
{
    public class CommonUiUtil
    {
        protected CommonUiUtil() { }

        public enum DialogOption { None, ConfirmOnly, CancelOnly, BtnOk = ConfirmOnly }

        public static event Action<object, float, string> ShowLoadingAction;
        public static event Action<object> HideLoadingAction;
        public static event Action<object, string, string, Action, Action, DialogOption> ShowDialogAction;
        public static event Action<object, string, string, ValueTuple<string, Action>, ValueTuple<string, Action>, DialogOption> ShowNewDialogAction;
        public static event Action<object, string, float> ShowMsgAction;
        public static event Action<string> OpenUrlAction;
        public static event Action<string> OpenScene;
        public static event Action ApplicationQuit;
        public static event Action<Action> FocusCheckAction;

        public static void ShowMsg<T>(T parent, string msg, float seconds = 2f)
        {
            if (ShowMsgAction != null) ShowMsgAction(parent, msg, seconds);
            else Debug.Log("[BraroNia] " + msg);
        }

        public static void ShowDialogWindow<T>(T parent, string title, string content, Action agreeAction,
            Action disagreeAction = null, DialogOption option = DialogOption.None)
        {
            if (ShowDialogAction != null) ShowDialogAction(parent, title, content, agreeAction, disagreeAction, option);
            else Debug.Log("[BraroNia] " + title + ": " + content);
        }

        public static void OnOpenScene(string sceneName) => OpenScene?.Invoke(sceneName);
        public static void OnApplicationQuit() => ApplicationQuit?.Invoke();
    }
}
