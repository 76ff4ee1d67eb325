/*
 * Cycles an Image through sprites at a fixed interval. OnEnable calls RunAnim, which restarts the
 * coroutine. When the array is null or empty, nothing starts.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UnityCommon.UI
{
    public class SimpleAnimator : MonoBehaviour
    {
        public Sprite[] sprites;
        public Image image;
        public bool isRepeat = true;
        public float interval = 0.1f;

        bool isActive;

        Coroutine _coroutine;

        void OnEnable()
        {
            RunAnim();
        }

        void OnDisable()
        {
            isActive = false;
        }


        IEnumerator Animator()
        {
            // The wait uses scaled time, and interval is read once per run. A new interval only
            // takes effect after RunAnim runs again.
            WaitForSeconds waitForSecond = new WaitForSeconds(interval);
            do
            {
                for (int i = 0; i < sprites.Length; i++)
                {
                    image.sprite = sprites[i];
                    yield return waitForSecond;
                }
            } while (isRepeat && isActive);
        }

        public void RunAnim()
        {
            if (_coroutine != null) StopCoroutine(_coroutine);

            if (sprites == null || sprites.Length == 0)
            {
                return;
            }

            isActive = true;
            _coroutine = StartCoroutine(nameof(Animator));
        }
    }
}
