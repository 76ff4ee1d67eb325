/*
 * Shows a fill bar and a caption, with one setter writing straight to each widget.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class UI_LEVEL_SP_3_1 : UI_LEVEL_SP_UI
{
    public Image img_bar;
    public TextMeshProUGUI txt_des;

    public void SetProgress(float value) { img_bar.fillAmount = value; }

    public void SetDesText(string value)
    {
        txt_des.text = value;
    }

}
