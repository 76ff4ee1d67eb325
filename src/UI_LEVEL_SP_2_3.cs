/// <summary>
/// Shows a fill bar with an icon that SetProgress moves along using the same 0–1 value, plus a
/// timer text and an icon whose sprite index is the given state.
/// </summary>
public class UI_LEVEL_SP_2_3 : UI_LEVEL_SP_UI
{
    public UnityEngine.UI.Image img_bar;
    public TMPro.TextMeshProUGUI txt_timer;

    public MulPos mp_icon;
    public MulSp mc_icon;

    public void SetProgress(float value)
    {
        img_bar.fillAmount = value;
        mp_icon.SetPos(value);
    }

    public void SetTimerText(string value)
    {
        txt_timer.text = value;
    }

    public void SetAsState(int state)
    {
        mc_icon.setSprite(state);
    }
}
