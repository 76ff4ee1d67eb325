/*
 * List entry for one achievement. It switches its frame sprite and tint between index 1
 * (completed) and 0 (not completed), and a click opens the same POP_ACH_INFO popup as the medal
 * buttons.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(MulSp))]
public class UI_ACH_ITEM : MonoBehaviour
{
    public Image img_border;
    public Image img_icon;
    public GameObject go_reward;
    public MulSp mul_sp;
    public MulColor mul_color;
    public SD_Ach sd;

    public void OnClick()
    {
        // Uses sd as set by Render, so Render must run before a click.
        UI_ACH_INFO ach_info = SingletonCMN<UI_Manager>.self.GetWindow<UI_ACH_INFO>("POP_ACH_INFO");
        ach_info.Render(sd.name);
        ach_info.Show();
    }

    public void Render(string ach_name)
    {
        sd = SDBase<SD_Ach>.dic[ach_name];
        SaveData_ACH data = SingletonCMN<GlobalObject>.self.AcquireData_ACH(ach_name);
        // As in the popup, the icon is always the completed variant and completion shows only
        // through sprite and tint.
        img_icon.sprite = SDBase<SD_Ach>.dic[ach_name].GetIcon(true);
        if (data.completed)
        {
            mul_sp.setSprite(1);
            mul_color.setColor(1);
        }
        else
        {
            mul_sp.setSprite(0);
            mul_color.setColor(0);
        }
    }

    public void HideReward()
    {
        go_reward.SetActive(false);
    }
}
