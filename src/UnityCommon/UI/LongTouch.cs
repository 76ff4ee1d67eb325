/*
 * Detects a press held longer than touchSeconds. On pointer down a coroutine adds up unscaled
 * frame time. Once the time passes the threshold it sends onLongTouch(true) a single time. On
 * release it sends false, but only after a long press.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityCommon.UI
{
    /// <summary>
    /// 长按
    /// </summary>
    public class LongTouch : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public float touchSeconds = 1.5f;
        public Action<bool> onLongTouch;
        
        private bool longTouched;
        private Coroutine touching;
        
        public void OnPointerDown(PointerEventData eventData)
        {
            // A new press restarts the timer from zero instead of running two timers.
            if (touching != null)
            {
                StopCoroutine(touching);
            }

            touching = StartCoroutine(Touching());
        }

        private IEnumerator Touching()
        {
            float time = 0;
            longTouched = false;

            while (!longTouched)
            {
                yield return null;
                time += Time.unscaledDeltaTime;
                if (time > touchSeconds)
                {
                    // With no listener set, longTouched stays false and the loop keeps counting
                    // until release stops it.
                    if (onLongTouch != null)
                    {
                        onLongTouch.Invoke(true);
                        longTouched = true;
                    }
                }
            }
            
            touching = null;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (longTouched)
            {
                // A short tap never set longTouched, so it sends nothing.
                onLongTouch.Invoke(false);
            }

            if (touching != null)
            {
                StopCoroutine(touching);
                touching = null;
            }
        }
    }
}
