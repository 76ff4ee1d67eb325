/*
 * A singleton that routes CommonUiUtil's static delegate hooks to Unity. It subscribes while
 * enabled and unsubscribes when disabled, so the hooks reach only an enabled agent. Loading
 * windows and dialogs go to UiUtil, short messages to UITempMsg, and the rest to the URL, scene
 * and quit calls. Parents arrive as object and are cast with "as", so anything that is not a
 * Transform passes null. FocusCheckAction queues callbacks that run once when the application next
 * regains focus.
 */
using System;
using BraroNia;
using BraroNia.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityCommon.UI;
using UnityCommon.Util;

namespace UnityCommon.UI
{
    public class UnityCommonUiAgent : Singleton<UnityCommonUiAgent>
    {
        /// <summary>
        /// A multicast delegate that collects the queued focus callbacks.
        /// </summary>
        public Action FocusActionList;

        void OnEnable()
        {
            CommonUiUtil.ShowLoadingAction += EventShowLoading;
            CommonUiUtil.HideLoadingAction += EventHideLoading;
            CommonUiUtil.ShowDialogAction += EventShowDialog;
            CommonUiUtil.ShowNewDialogAction += EventShowNewDialog;
            CommonUiUtil.ShowMsgAction += EventShowMsg;
            CommonUiUtil.OpenUrlAction += EventOpenUrl;
            CommonUiUtil.OpenScene += EventOpenScene;
            CommonUiUtil.ApplicationQuit += EventApplicationQuit;
            CommonUiUtil.FocusCheckAction += FoucusAction;
        }

        void OnDisable()
        {
            CommonUiUtil.ShowLoadingAction -= EventShowLoading;
            CommonUiUtil.HideLoadingAction -= EventHideLoading;
            CommonUiUtil.ShowDialogAction -= EventShowDialog;
            CommonUiUtil.ShowNewDialogAction -= EventShowNewDialog;
            CommonUiUtil.ShowMsgAction -= EventShowMsg;
            CommonUiUtil.OpenUrlAction -= EventOpenUrl;
            CommonUiUtil.OpenScene -= EventOpenScene;
            CommonUiUtil.ApplicationQuit -= EventApplicationQuit;
            CommonUiUtil.FocusCheckAction -= FoucusAction;
        }

        private void FoucusAction(Action action)
        {
            // Adding the same action twice makes it run twice on the next focus.
            FocusActionList += action;
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            if (hasFocus)
            {
                FocusActionList?.Invoke();
                // Clearing after the call makes each queued action run only once; later focus
                // gains invoke nothing until more are queued.
                FocusActionList = null;
            }
        }

        void EventShowLoading(object obj, float destroyTime, string extra)
        {
            // Loading windows and messages are shown only in play mode; hiding has no such check.
            if (Application.isPlaying)
            {
                UiUtil.ShowLoadingWindow(obj as Transform, destroyTime);
            }
        }

        void EventHideLoading(object obj)
        {
            UiUtil.HideLoadingWindow(obj as Transform);
        }

        void EventShowDialog(object obj, string title, string content, Action agreeAction, Action disagreeAction,
            CommonUiUtil.DialogOption dialogOptions)
        {
            UiUtil.ShowDialogWindow(obj as Transform, title, content, agreeAction, disagreeAction, dialogOptions);
        }

        void EventShowNewDialog(object obj, string title, string content, ValueTuple<string, Action> str2AgreeAction,
            ValueTuple<string, Action> str2DisagreeAction, CommonUiUtil.DialogOption hideConfirmOrCancel)
        {
            UiUtil.ShowDialogWindow(obj as Transform, title, content, str2AgreeAction, str2DisagreeAction,
                hideConfirmOrCancel);
        }

        void EventShowMsg(object obj, string msg, float seconds)
        {
            if (Application.isPlaying)
            {
                UITempMsg.ShowTmpMsg(obj as Transform, msg, seconds);
            }
        }

        void EventOpenUrl(string url)
        {
            Application.OpenURL(url);
        }

        void EventOpenScene(string sceneName)
        {
            // By default LoadScene uses single mode, which replaces all loaded scenes.
            SceneManager.LoadScene(sceneName);
        }

        void EventApplicationQuit()
        {
            // Application.Quit has no effect in the editor, so there a log line stands in for
            // quitting.
            if (Application.isEditor)
            {
                Debug.Log("quit game");
            }
            else
            {
                Application.Quit();
            }
        }
    }
}
