/*
 * Picks exactly MAX_NUM commands. Show seeds the selection from the defaults, pool clicks append
 * until four are held, and clicking a selected entry removes it, with each change redrawing a
 * fixed four-slot list. Confirm fires on_cmd_selection only when the selection is full.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_MAIN_CmdSel : MonoBehaviour {

    public UI_CMD_DISPLAY   cmd_display;
    public UI_BTN_LIST      btn_list_selected;
    public const int        MAX_NUM = 4; 

    /// <summary>
    /// Chosen commands in click order; pool clicks do not check membership, so the same command can
    /// appear twice.
    /// </summary>
    private List<SD_Cmd>    selected_eq = new List<SD_Cmd>();

    public Action<List<SD_Cmd>> on_cmd_selection;
    public void Show(List<SD_Cmd> defualt_cmds)
    {
        this.gameObject.SetActive(true);

        this.selected_eq.Clear();
        // More than four defaults are kept as given, which blocks both pool clicks and Confirm
        // until entries are removed.
        if (defualt_cmds != null)
        {
            this.selected_eq.AddRange(defualt_cmds);
        }

        this.cmd_display.callback_btnclk = this.OnPoolCmdClick;
        this.cmd_display.use_long_click = true;
        this.cmd_display.Show();

        this.RenderSelected();
    }

    public void RenderSelected()
    {
        this.btn_list_selected.fixed_num = true;
        this.btn_list_selected.page_num = MAX_NUM;
        this.btn_list_selected.ClearBtns();
        this.btn_list_selected.CreateList(this.selected_eq, (btn) =>
        {
            btn.use_longClick = true;
            btn.Event_Select = this.OnSelectedCmdClick;
        });
    }

    public void OnBtn_Confirm()
    {
        if (selected_eq.Count != MAX_NUM)
        {
            return;
        }

        // Hands over the same list instance, not a copy.
        this.on_cmd_selection?.Invoke(selected_eq);
    }

    public void OnBtn_Clear()
    {
        this.selected_eq.Clear();
        this.RenderSelected();
    }

    private void OnPoolCmdClick(CMN_BTN btn)
    {
        if (this.selected_eq.Count >= MAX_NUM || btn.data_sdcmd == null)
        {
            return;
        }

        this.selected_eq.Add(btn.data_sdcmd);
        this.RenderSelected();
    }

    private void OnSelectedCmdClick(CMN_BTN btn)
    {
        // Remove drops only the first matching entry, so one click clears one duplicate.
        this.selected_eq.Remove(btn.data_sdcmd);
        this.RenderSelected();
    }
}
