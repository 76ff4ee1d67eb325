/*
 * Medal button for one achievement. Its icon and tint follow the saved completion state, and a
 * click opens the POP_ACH_INFO window for it. Feeding a group through TryReplaceHeiger leaves the
 * button on the last completed achievement, or on the first one if none is completed.
 */
using UnityEngine;
using UnityEngine.UI;




public class HERO_MEDAL_BTN : SelectableButton
{
    public MulColor mcl;
    public Image img_medal;

    [HideInInspector]
    public SD_Ach sd_ach;

    /// <summary>
    /// An empty slot takes any achievement; once filled, only a completed achievement replaces it.
    /// Returns true when the medal changed.
    /// </summary>
    public bool TryReplaceHeiger(SD_Ach ach)
    {
        if (sd_ach == null)
        {
            SetMedal(ach);
            return true;
        }
        SaveData_ACH ach_data = SingletonCMN<GlobalObject>.self.AcquireData_ACH(ach.name);
        if (ach_data.completed)
        {
            SetMedal(ach);
            return true;
        }
        return false;
    }

    public void SetMedal(SD_Ach ach)
    {
        sd_ach = ach;
        SaveData_ACH data = SingletonCMN<GlobalObject>.self.AcquireData_ACH(ach.name);
        // Index 1 of the tint and the completed icon go together; an incomplete achievement gets
        // index 0.
        img_medal.sprite = ach.GetIcon(data.completed);
        if (data.completed)
        {
            mcl.setColor(1);
        }
        else
        {
            mcl.setColor(0);
        }
    }

    protected override void OnClick()
    {
        base.OnClick();
        // Needs sd_ach to have been set by SetMedal beforehand.
        UI_ACH_INFO ach_info = SingletonCMN<UI_Manager>.self.GetWindow<UI_ACH_INFO>("POP_ACH_INFO");
        ach_info.Render(sd_ach.name);
        ach_info.Show();
    }
}
