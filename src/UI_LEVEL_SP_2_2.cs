/*
 * Shows a caption, a metal readout and a bar. The numeric SetMetalDes fills both the readout and
 * the bar from the same two numbers.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class UI_LEVEL_SP_2_2 : UI_LEVEL_SP_UI
{
    public Image bar;
    public TextMeshProUGUI txt_des;
    public TextMeshProUGUI txt_metal;

    public void SetDes(string value)
    {
        txt_des.text = value;
    }

    public void SetMetalDes(string value)
    {
        txt_metal.text = value;
    }

    public void SetMetalDes(float metal, float max)
    {
        // Metal is rounded to a whole number. For example, 12.6 of 50 shows the icon then 13/50,
        // and the bar fills to 0.252.
        txt_metal.text = string.Format("{0}{1:0}/{2}", ConstData.ICON_METAL, metal,max);
        SetProgress(metal / max);
    }

    public void SetProgress(float value01)
    {
        bar.fillAmount = value01;
    }
}
