/*
 * Fills the command info popup. Show stores an equipped command and its static data, then shows
 * either the portrait camera's render texture or the command's icon sprite. It then writes the
 * name, price and description. CleanUP hides the portrait again.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 戰鬥介面CMD、popup確認視窗
/// </summary>
public class UI_CMD_SCREEN : MonoBehaviour
{
    public EqCmd cmd;
    public SD_Cmd sd;

    public bool info_only;

    public TextMeshProUGUI txt_cmd_name;
    public TextMeshProUGUI txt_level;
    public TextMeshProUGUI txt_price;
    public RawImage img_raw;
    public TextMeshProUGUI txt_des;

    public GameObject group_skill_img;
    public Image img_skill;

    public TextMeshProUGUI btn_text_upgrade_price;
    public GameObject btn_upgrade;

    public Action Event_DataChange;

    public EqCmd last_cmd;

    /// <param name="eq_"></param>
    /// <param name="_just_as_info">過期語法，請用info_only</param>
    public void Show(EqCmd eq_, bool _just_as_info = false)
    {
        gameObject.SetActive(true);

        cmd = eq_;
        sd = cmd.sd;

        // When the portrait object can show this command, its render texture replaces the icon;
        // otherwise the sprite comes from the command's icon_index.
        if (ObjectProtrait.GetSelf().ShowProtraitEq(sd, -0.5f))
        {
            img_raw.gameObject.SetActive(true);
            img_raw.texture = ObjectProtrait.GetSelf().rt;
            img_skill.gameObject.SetActive(false);
        }
        else
        {
            img_raw.gameObject.SetActive(false);
            img_skill.gameObject.SetActive(true);
            img_skill.sprite = cmd.sd.GetIconSp(cmd.icon_index);
        }

        RenderSata(cmd);

        last_cmd = cmd;
    }

    /// <summary>
    /// 關閉肖像照像機，關閉畫面
    /// </summary>
    public void CleanUP()
    {        
        ObjectProtrait.GetSelf().Hide();
    }

    private void RenderSata(EqCmd eq)
    {
        // Uses the sd field, which Show sets before calling here.
        txt_cmd_name.text = sd.display_name;

        var mt = eq.GetFinalPrice_Metal();
        var eng = eq.GetFinalPrice_Eng();

        // Builds a rich-text price: metal if above 0, energy with a leading space if above 0, then
        // population only for troop commands with a positive pop cost. Example: metal 50 and
        // energy 0 give just the coloured metal icon followed by 50.
        string content = "";

        if (mt > 0)
            content += "<color=#F99223FF>" + ConstData.ICON_METAL + mt.ToString() + "</color>";

        if (eng > 0)
        {
            string engestr = ConstData.ICON_ENG_DOCTOR;
            engestr += eng.ToString();
            content += " <color=#66F2CAFF>" + engestr + "</color>";
        }

        if ((eq is EqCmd_TROOP) && eq.pop_cost.value > 0)
        {
            content += " " + ConstData.ICON_POP + eq.pop_cost.value.ToString();
        }

        txt_price.text = content;

        txt_des.text = SuperObjectString.GetDisplayDes(eq);
    }
}
