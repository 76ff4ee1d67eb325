/*
 * Shows a bar and a caption, and SetState switches both the bar and its background to the same
 * sprite index, so one state number restyles the whole panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_LEVEL_SP_DEF : UI_LEVEL_SP_UI
{
    public Image img_bar;
    public TextMeshProUGUI txt_des;

    public MulSp msp_bar;
    public MulSp msp_bg;

    public enum SHOW_STATE { ATTACKING = 1 } // sprite index; state 1 is the attack-wave look (LevelData_Tutorial_Hook)

    public void SetState(int state)
    {
        msp_bar.setSprite(state);
        msp_bg.setSprite(state);
    }

    public void SetProgress(float value)
    {
        img_bar.fillAmount = value;
    }

    public void SetDes(string des)
    {
        txt_des.text = des;
    }
}
