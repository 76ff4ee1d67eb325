/*
 * A confirmation dialog whose agree button stays locked during a countdown. ShowDelayConfirm fills
 * in the texts, replaces the callbacks and stores the delay before it activates the object, so
 * OnEnable sees the new DelayTime when it starts the countdown coroutine. Each real second the
 * coroutine lowers _checkTime and rewrites the agree label. OnClickAgree does nothing until the
 * count reaches zero. Both click handlers hide the dialog and then fire their UnityEvent.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityCommon.UI
{
    public class DelayConfirm : MonoBehaviour
    {
        public bool NeedDealyTime = true;
        public int DelayTime;

        public Text ContentText;
        public Text ConfirmText;
        public Button AgreeButton;
        public Button DisagreeButton;

        public string DefaultAgreeBtnString = "是";
        public string DefaultDisAgreeBtnString = "不是";

        public UnityEvent afterAgreeClick;
        public UnityEvent afterDisagreeClick;

        int _checkTime;
        Coroutine coroutine;

        private void Start()
        {
            if (AgreeButton)
            {
                AgreeButton.onClick.AddListener(OnClickAgree);
            }

            if (DisagreeButton)
            {
                DisagreeButton.onClick.AddListener(OnClickDisagree);
            }

            // Gives the disagree label its default text; the agree label is set by UpdateTimeText
            // or ShowDelayConfirm.
            DisagreeButton.GetComponentInChildren<Text>().text = DefaultDisAgreeBtnString;
        }

        void OnEnable()
        {
            // With DelayTime 0 or NeedDealyTime off, no countdown runs and agree works at once.
            _checkTime = 0;
            if (NeedDealyTime && DelayTime > 0)
            {
                _checkTime = DelayTime;
                coroutine = StartCoroutine(ReadTimeReducing());
            }
        }

        void OnDisable()
        {
            if (NeedDealyTime)
            {
                StopCoroutine(nameof(ReadTimeReducing));
            }
        }

        public void OnClickAgree()
        {
            // Clicks during the countdown are ignored. Hiding comes before the callback, so a
            // callback that calls ShowDelayConfirm reactivates the dialog and OnEnable starts a
            // fresh countdown.
            if (_checkTime <= 0)
            {
                gameObject.SetActive(false);
                afterAgreeClick.Invoke();
            }
        }

        public void OnClickDisagree()
        {
            gameObject.SetActive(false);
            afterDisagreeClick.Invoke();
        }

        IEnumerator ReadTimeReducing()
        {
            UpdateTimeText();

            while (_checkTime > 0)
            {
                // Realtime waits keep the countdown running when Time.timeScale is zero. With
                // DelayTime 3 the label reads "是(3)", then "是(2)" and "是(1)", and then plain "是"
                // after about three seconds.
                yield return new WaitForSecondsRealtime(1);
                _checkTime--;
                UpdateTimeText();
            }
            UpdateTimeText();
        }

        void UpdateTimeText()
        {
            if (_checkTime > 0)
            {
                AgreeButton.GetComponentInChildren<Text>().text = $"{DefaultAgreeBtnString}({_checkTime})";
            }
            else
            {
                AgreeButton.GetComponentInChildren<Text>().text = DefaultAgreeBtnString;
            }
        }

        public void ShowDelayConfirm(string desc, string confirmContent,
            System.Action agreeAction, System.Action disagreeAction,
            int delaySeconds,
            string agreeBtnString, string disagreeBtnString)
        {
            DelayTime = delaySeconds;
            if (ContentText != null)
            {
                ContentText.text = desc;
            }

            if (ConfirmText != null)
            {
                ConfirmText.text = confirmContent;
            }

            if (AgreeButton)
            {
                // Runtime listeners are replaced, not added to, so only the callbacks from the
                // latest call fire.
                afterAgreeClick.RemoveAllListeners();
                afterAgreeClick.AddListener(() => { agreeAction.Invoke(); });
            }

            if (DisagreeButton)
            {
                afterDisagreeClick.RemoveAllListeners();
                afterDisagreeClick.AddListener(() => { disagreeAction.Invoke(); });
            }

            // These are stored because UpdateTimeText builds the countdown label from
            // DefaultAgreeBtnString.
            DefaultAgreeBtnString = agreeBtnString;
            DefaultDisAgreeBtnString = disagreeBtnString;
            AgreeButton.GetComponentInChildren<Text>().text = agreeBtnString;
            DisagreeButton.GetComponentInChildren<Text>().text = disagreeBtnString;
            gameObject.SetActive(true);
        }
    }
}
