/*
 * Shows a fill bar and a caption, and both setters write directly to their widget without keeping
 * any state.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_LEVEL_SP_2_4 : UI_LEVEL_SP_UI
{
    public Image img_bar;
    public TextMeshProUGUI txt_des;

    public void SetProgress(float value)
    {
        img_bar.fillAmount = value;
    }

    public void SetDes(string des)
    {
        txt_des.text = des;
    }
}
