/*
 * Shows campaign GHP as current over max with a matching fill bar, and on click pops up a
 * localized GHP description.
 */
using System;
using System.Xml.Serialization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_CP_GHP_BTN : MonoBehaviour
{
    public TextMeshProUGUI txt_value;
    public Image bar;

    void Update()
    {
        if (CPMENU.cpscript == null) { return; }
        // Current is printed with no decimals, so 37.6 shows as 38.
        txt_value.text = string.Format("{0}/{1}",
            CPMENU.cpscript.ghp_cur.ToString("0"), CPMENU.cpscript.ghp_max);
        bar.fillAmount = CPMENU.cpscript.ghp_cur / CPMENU.cpscript.ghp_max;
    }

    public void OnClk()
    {
        var des = ConstData.ICON_GHP + SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "des_ghp");
        // The "{n}" tokens in the localized text become line breaks.
        des = des.Replace("{n}", "\n");
        SingletonCMN<UI_Manager>.self.popup_general.Show(des, false);
    }
}
