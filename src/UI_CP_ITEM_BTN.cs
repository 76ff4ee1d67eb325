/*
 * Shows the hero's equipped item count out of a fixed 9, refreshed each frame, and opens the
 * campaign pause popup on its item page when clicked.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using TMPro;
using UnityEngine;

public class UI_CP_ITEM_BTN : MonoBehaviour
{
    public TextMeshProUGUI txt_value;

    void Update()
    {
        if (CPMENU.cpscript == null) { return; }
        txt_value.text = string.Format("{0}/{1}",
            CPMENU.cpscript.heroData.eq_item.Count,
            9);
    }

    public void OnClk()
    {
        SingletonCMN<UI_Manager>.self.pop_up_pause_cp.Show(true);
        SingletonCMN<UI_Manager>.self.pop_up_pause_cp.SetPage_Item();
    }
}
