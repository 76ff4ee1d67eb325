/*
 * Shows a single fill bar, and SetProgress takes its fill fraction from 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_LEVEL_SP_1_5 : UI_LEVEL_SP_UI
{
    public Image img_bar;

    public void SetProgress(float value)
    {
        img_bar.fillAmount = value;
    }
}
