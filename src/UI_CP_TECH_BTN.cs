/*
 * While a campaign script exists, shows the hero's tech count each frame, and opens the campaign
 * pause popup on its tech page when clicked.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using TMPro;
using UnityEngine;

public class UI_CP_TECH_BTN : MonoBehaviour
{
    public TextMeshProUGUI txt_value;

    void Update()
    {
        if (CPMENU.cpscript == null) { return; }
        txt_value.text = string.Format("{0}",
            CPMENU.cpscript.hero_techs.Count);
    }

    public void OnClk()
    {
        SingletonCMN<UI_Manager>.self.pop_up_pause_cp.Show(true);
        SingletonCMN<UI_Manager>.self.pop_up_pause_cp.SetPage_Tech();
    }
}
