/*
 * A reward popup that animates a GHP gain and grants it on confirm. Show opens the window and
 * starts proc_AddValue, which counts the gain up over one second against the current and maximum
 * GHP. The gain is applied only when the confirm button calls AcquireReward; after that the
 * callback runs and the window hides.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static ConstData;
using static CLEF;

public class POP_REWARD_GHP : UI_WINDOW
{
    public Button btn_confirm;
    public TextMeshProUGUI txt_header;
    public TextMeshProUGUI txt_value;
    public TextMeshProUGUI txt_value_add;
    public Image bar;

    public System.Action callback;
    int add_value;
    private void Awake()
    {
        btn_confirm.onClick.AddListener(OnBtn_Confirm);
    }

    public void Show(int _add_value, System.Action cb)
    {
        base.Show(true);
        add_value = _add_value;
        callback = cb;
        StartCoroutine(proc_AddValue());
    }

    IEnumerator proc_AddValue()
    {
        float value_before = CPMENU.cpscript.ghp_cur;
        float timer = 1f;
        while (timer > 0f)
        {
            timer -= Time.deltaTime;
            if (timer < 0)
            {
                timer = 0;
            }

            // Lerp runs from 0 when timer is 1 up to add_value when timer is 0. Adding 50 with 0.4
            // s left shows +30.
            float cur_add = Mathf.Lerp(add_value, 0, timer);
            txt_value_add.text = "+" + cur_add.ToString("0");


            RenderValue(value_before + cur_add, CPMENU.cpscript.ghp_max);
            yield return new WaitForEndOfFrame();
        }
    }

    private void RenderValue(float value, float max)
    {
        // The shown value is clamped to max, so the bar never fills past full.
        value = Mathf.Clamp(value, 0, max);
        bar.fillAmount = value / max;
        txt_value.text = value.ToString("0");
    }

    public void OnBtn_Confirm()
    {
        Item item = new Item(Item.ResType.GHP);
        item.num = add_value;
        CPMENU.cpscript.AcquireReward(item);
        callback?.Invoke();
        Hide(true);
    }
}
