/*
 * Fills the achievement popup for one achievement name. It shows the completed-style icon, name,
 * description and a progress count and bar, and tints the border by saved completion.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_ACH_INFO : UI_WINDOW
{
    [Header("Image")]
    public Image img_border;
    public Image img_icon;
    public Image img_progress;
    public MulSp mul_sp;
    public MulColor mul_color;
    [Header("Txt")]
    public TextMeshProUGUI txt_name;
    public TextMeshProUGUI txt_des;
    public TextMeshProUGUI txt_progress;


    [HideInInspector]
    SD_Ach sd;

    public void Render(string ach_name)
    {
        sd = SDBase<SD_Ach>.dic[ach_name];
        // The icon always uses the completed variant here; only the tint tells whether the
        // achievement is done.
        img_icon.sprite = sd.GetIcon(true);
        SaveData_ACH data = SingletonCMN<GlobalObject>.self.AcquireData_ACH(ach_name);
        if (data.completed)
        {
            mul_color.setColor(1);
        }
        else
        {
            mul_color.setColor(0);
        }
        txt_name.text = sd.display_name;
        txt_des.text = sd.des;
        txt_progress.text = data.progress.ToString() + "/" + data.GetMaxProgress().ToString();
        // Casting to float keeps the fraction: progress 3 of max 10 shows "3/10" and fills 0.3 of
        // the bar.
        img_progress.fillAmount = (float)data.progress / data.GetMaxProgress();
    }
}
