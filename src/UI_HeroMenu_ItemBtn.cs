/*
 * A menu item button whose selected and unselected looks switch the sprite index and text preset
 * between 1 and 0. A click plays the UI click sound, briefly scales the button to 0.95 and raises
 * Event_Select with the button itself.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class UI_HeroMenu_ItemBtn : CMN_BTN
{
    public TextMeshProUGUI text;
    public MulTextPreset mtp_text;
    public MulSp msp_bg;
    public override void Select()
    {
        base.Select();
        msp_bg.setSprite(1);
        mtp_text.SetPreset(1);
    }
    public override void DeSelect()
    {
        base.DeSelect();
        msp_bg.setSprite(0);
        mtp_text.SetPreset(0);
    }

    public void SetText(string txt)
    {
        text.text = txt;
    }

    protected override void OnClick()
    {
        base.OnClick();

        SingletonCMN<SFX>.self.Play(SFX.lib.ac_menu_click, SoundChannel.UI_LOW);
        UI_Tool_Libiary.DanceScale(transform, 0.95f, 0.1f);

        Event_Select?.Invoke(this);
    }
}
