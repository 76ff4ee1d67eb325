/*
 * Builds a scrollable list of command buttons. Show first collects every SD_Cmd from
 * SDBase<SD_Cmd>.dic that passes Fliter_CMD, then hands that list to btn_list_pool. The pool is
 * given two callbacks that configure each button, and the view is scrolled back to the top.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

public class UI_CMD_DISPLAY : MonoBehaviour
{
    public UI_BTN_LIST btn_list_pool;
	public ScrollRect scroll_view;
    public System.Action<CMN_BTN> callback_btnclk;
    
    public List<CmdBaseType> base_type = new List<CmdBaseType>();
    public List<CmdItemType> item_type = new List<CmdItemType>();
    public List<string> corp_type = new List<string>();

    List<SD_Cmd> total_eq = new List<SD_Cmd>();

    public bool use_long_click;

    public void Show()
    {
        GatherData();
        RenderList();
    }

    /// <summary>
    /// Get the cmd data that fit the thing
    /// </summary>
    public void GatherData()
    {
        total_eq.Clear();
        List<SD_Cmd> lhero = new List<SD_Cmd>();

        foreach (var getdata in SDBase<SD_Cmd>.dic.Values)
        {
            // Only entries passing the filter are kept; total_eq is cleared first so repeated
            // calls do not accumulate.
            if (Fliter_CMD(getdata))//过滤
                total_eq.Add(getdata);
        }
        total_eq.AddRange(lhero);
    }

    /// <summary>
    /// An empty base_type lets every command through; otherwise the command's type must be listed.
    /// Only base_type is consulted.
    /// </summary>
    protected bool Fliter_CMD(SD_Cmd sd)
    {
        if (base_type.Count != 0 && !base_type.Contains(sd.type))
        {
            return false;
        }
        return true;
    }
    public void RenderList()
    {
        btn_list_pool.fixed_num = false;
        // Page size equals the item count, starting at page 0.
        btn_list_pool.page_num = total_eq.Count;
        btn_list_pool.cur_page = 0;
        btn_list_pool.btn_type = UI_BTN_LIST.BTN_TYPE.CARGO_COMPLEX;
        btn_list_pool.CreateList(
            total_eq,
            (CMN_BTN btn)=> {
                btn.SetBaseScale(1.1f);
                btn.Event_Select = callback_btnclk;
                (btn as CMD_BTN).renderUnlockedState = true;
                if (use_long_click)
                {
                    // Long click is only switched on here, never off.
                    btn.use_longClick = true;
                }
                    
            },
            (CMN_BTN btn) => {
                (btn as CMD_BTN).btn_renderer.txt_name.gameObject.SetActive(true);
                (btn as CMD_BTN).btn_renderer.txt_name.text = btn.data_sdcmd.display_name;
            });
		// (0,1) puts the content at its top-left.
		scroll_view.normalizedPosition = new Vector2(0,1);
	}
    /// <summary>
    /// Clears the filter lists without re-rendering; Show must run again to apply the change.
    /// </summary>
    public void ClearFliter()
    {
        base_type.Clear();
        item_type.Clear();
        corp_type.Clear();
    }
}
