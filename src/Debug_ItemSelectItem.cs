/*
 * Renders one picker slot as a command button that shows the SD_Cmd's display name, and reports
 * the stored SD_Cmd through cb_select_eq when the button is selected.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;
using TMPro;

public class Debug_ItemSelectItem : MonoBehaviour
{
    CMN_BTN btn;
    
    public Action<SD_Cmd> cb_select_eq;
    public SD_Cmd data_eq;

    public void Render_Eq(SD_Cmd sd)
    {
        // An existing button that is not a CMD_BTN is destroyed, so only command buttons are
        // reused and the casts below hold.
        if (btn != null)
        {
            if (!(btn is CMD_BTN))
            {
                Destroy(btn.gameObject);
                btn = null;
            }
        }
        
        if (btn == null)
        {
            btn = CMN_BTN.CreatBtn_CMD(this.transform);
        }

        btn.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        btn.SetData(sd, null);
        btn.Render();
        (btn as CMD_BTN).btn_renderer.txt_name.gameObject.SetActive(true);
        (btn as CMD_BTN).btn_renderer.txt_name.text = sd.display_name;
        // This is an assignment, not +=, so re-rendering replaces the select handler instead of
        // stacking it.
        btn.Event_Select = OnSelect_CMD;
        data_eq = sd;
    }

    public void OnSelect_CMD(CMN_BTN b)
    {
        cb_select_eq?.Invoke(data_eq);
    }
}
