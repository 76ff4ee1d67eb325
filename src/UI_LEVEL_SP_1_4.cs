/*
 * Shows a timer, two counters and a fill bar. The caller formats every value, and each setter
 * writes straight to one widget without keeping any state.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_LEVEL_SP_1_4 : UI_LEVEL_SP_UI
{
    public TextMeshProUGUI txt_timer;
    public TextMeshProUGUI txt_count1;
    public TextMeshProUGUI txt_count2;
    public Image img_bar;

    public void SetEggCount(string value)
    {
        txt_count1.text = value;

    }

    public void SetMonsterCount(string value)
    {
        txt_count2.text = value;

    }

    public void SetTimerText(string value)
    {
        txt_timer.text = value;
    }

    public void SetBarPercent(float value01)
    {
        img_bar.fillAmount = value01;
    }
}
