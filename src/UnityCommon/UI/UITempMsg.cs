/*
 * Shows a temporary text message that slides down from 60 units above its anchor, stays for a
 * given time, slides back up and destroys itself. ShowTmpMsg always makes a new instance and puts
 * it last among its siblings so it draws on top.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UnityCommon.UI
{
    public class UITempMsg : BaseUIView
    {
        public Text text;
        public override void InitView()
        {
            text = transform.Find("temp_message").GetComponent<Text>();
            base.InitView();
        }

        public override void ShowView(params object[] objects)
        {
            // Callers must pass the message string first and a boxed float duration second, as
            // ShowTmpMsg does.
            text.text = objects[0] as string;
            GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 60);
            StartCoroutine(ShowUI((float)objects[1]));
            base.ShowView(objects);
        }

        public override void HideView(params object[] objects)
        {
            base.HideView(objects);
            Destroy(gameObject);
        }

        public static void ShowTmpMsg(Transform canvas, string msg, float seconds)
        {
            var uiMsg = UiUtil.InstantiateCommonView<UITempMsg>(canvas);
            uiMsg.transform.SetAsLastSibling();
            uiMsg.ShowView(msg, seconds);
        }
        
        private IEnumerator ShowUI(float seconds)
        {
            var time = 0.25f;
            var rectTrans = GetComponent<RectTransform>();
            var y = rectTrans.anchoredPosition.y - 0f;

            var frame = new WaitForEndOfFrame();
            // On the last frame time goes slightly below zero, so the position overshoots a little
            // past the target; the assignment after each loop snaps it to the exact value.
            while (time >= 0)
            {
                time -= Time.deltaTime;
                rectTrans.anchoredPosition = new Vector2(0, y * (time / 0.25f));
                yield return frame;
            }

            rectTrans.anchoredPosition = Vector2.zero;
            yield return new WaitForSeconds(seconds);


            // With the message at 0 this makes y 60, so the slide-out runs from 0 to 60 over 0.25
            // s.
            y = 60 - rectTrans.anchoredPosition.y;
            time = 0.25f;

            
            while (time >= 0)
            {
                time -= Time.deltaTime;
                rectTrans.anchoredPosition = new Vector2(0, y * (1 - time / 0.25f));
                yield return frame;
            }

            rectTrans.anchoredPosition = new Vector2(0, 60);
            HideView();
        }
    }
}
