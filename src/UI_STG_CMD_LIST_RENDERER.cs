/*
 * Lays out a row of command buttons for a list of commands. It reuses existing child buttons and
 * creates new ones of the configured type when there are more slots than children. Refreash walks
 * the slots, skips disabled commands, binds each command to a button and records the pairing for
 * the GetBtn lookups. It also assigns number hotkeys by slot, sets drag behaviour, and then
 * renders every kept button. A drag-and-drop reorder swaps two commands in render_cmds and
 * rebuilds the row.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class UI_STG_CMD_LIST_RENDERER : MonoBehaviour
{
    public bool max_lock;
    public int max_count = 4;
    public List<EqCmd> render_cmds = new List<EqCmd>();
    public List<CMN_BTN> render_ui = new List<CMN_BTN>();
    public CMD_TYPE type;
    public bool show_empty = true;

    public bool use_drag_index = false;
    Dictionary<EqCmd, CMN_BTN> dic_cmd_btn = new Dictionary<EqCmd, CMN_BTN>();
    public Action<CMN_BTN> EVENT_CLICK;
    public void Refreash()
    {
        // With max_lock the row has exactly max_count slots, padded or cut. Otherwise there is one
        // slot per command, counting disabled ones, which can leave empty slots at the end.
        int cnt = max_lock ? max_count : render_cmds.Count;
        // All children are hidden first and each slot reactivates only the child at its index, so
        // extra children left from a longer earlier list stay hidden.
        UI_Tool_Libiary.HideChildren(transform);

        render_ui.Clear();
        dic_cmd_btn.Clear();
        int extra_skip = 0;
        for (int i = 0; i < cnt; i++)
        {
            CMN_BTN btn = null;
            if (i < transform.childCount)
            {
                btn = transform.GetChild(i).GetComponent<CMN_BTN>();
                btn.gameObject.SetActive(true);
            }
            else
            {
                switch (type)
                {
                    case CMD_TYPE.STG_CMD:

                        btn = CMN_BTN.CreatBtn_STG_CMD(this.transform);
                        break;
                    case CMD_TYPE.CMD:

                        btn = CMN_BTN.CreatBtn_CMD(this.transform);
                        break;
                }
            }
            if (btn != null && render_cmds != null)
            {

                SetHotKey(btn, i);
                // extra_skip carries over between slots, so slot i uses the command at i plus all
                // disabled commands skipped so far. For example, with A, B (disabled), C, slot 0
                // gets A and slot 1 gets C.
                while ((i + extra_skip) < render_cmds.Count && !render_cmds[i + extra_skip].enable)
                {
                    extra_skip += 1;
                }
                if ((i + extra_skip) < render_cmds.Count)
                {
                    EqCmd cmd = render_cmds[i + extra_skip];
                    // An enabled command that is not shown still takes its slot, as an empty or
                    // hidden button depending on show_empty, and is still registered for lookup.
                    if (cmd.is_show)
                    {
                        btn.SetData(cmd);
                    }
                    else
                    {
                        if (show_empty)
                        {
                            btn.SetData(null);
                        }
                        else
                        {
                            btn.gameObject.SetActive(false);
                        }
                    }
                    // Dictionary.Add throws if the same command appears twice in the list.
                    dic_cmd_btn.Add(cmd, btn);
                }
                else
                {
                    if (show_empty)
                    {
                        btn.SetData(null);
                    }
                    else
                    {
                        btn.gameObject.SetActive(false);
                    }
                }



                switch (type)
                {
                    case CMD_TYPE.STG_CMD:
                        btn.use_drag = true;
                        btn.dragger_con = transform;
                        break;
                    case CMD_TYPE.CMD:
                        if (use_drag_index)
                        {
                            btn.use_drag = true;
                            btn.dragger_con = transform;
                            // Dropping one button onto another swaps their commands in render_cmds
                            // and rebuilds the row. Drops that involve an empty button or a
                            // command not in the list are ignored.
                            btn.Event_DropInto = (b1, b2) =>
                            {
                                if (b1.data_cmd == null || b2.data_cmd == null)
                                {
                                    return;
                                }
                                var b1_index = render_cmds.IndexOf(b1.data_cmd);
                                var b2_index = render_cmds.IndexOf(b2.data_cmd);
                                if (b1_index == -1 || b2_index == -1)
                                {
                                    return;
                                }
                                else
                                {
                                    render_cmds[b1_index] = b2.data_cmd;
                                    render_cmds[b2_index] = b1.data_cmd;
                                    Refreash();
                                }
                            };
                        }
                        else
                        {
                            btn.use_drag = false;
                        }
                        break;
                }

                render_ui.Add(btn);
            }
        }
        // Render runs in a second pass, after every slot is bound and the lookup dictionary is
        // filled.
        for (int i = 0; i < render_ui.Count; i++)
        {
            render_ui[i].Render();
        }
    }

    internal void SetHotKey(CMN_BTN btn, int index)
    {
        // Slots 0 to 8 map to CMD_1 to CMD_9; later slots keep whatever hotkey the button already
        // had.
        switch (index)
        {
            case 0:
                btn.hotkey = SaveData_Key.HotKeys.CMD_1;
                break;
            case 1:
                btn.hotkey = SaveData_Key.HotKeys.CMD_2;
                break;
            case 2:
                btn.hotkey = SaveData_Key.HotKeys.CMD_3;
                break;
            case 3:
                btn.hotkey = SaveData_Key.HotKeys.CMD_4;
                break;
            case 4:
                btn.hotkey = SaveData_Key.HotKeys.CMD_5;
                break;
            case 5:
                btn.hotkey = SaveData_Key.HotKeys.CMD_6;
                break;
            case 6:
                btn.hotkey = SaveData_Key.HotKeys.CMD_7;
                break;
            case 7:
                btn.hotkey = SaveData_Key.HotKeys.CMD_8;
                break;
            case 8:
                btn.hotkey = SaveData_Key.HotKeys.CMD_9;
                break;
            default:
                break;
        }
    }

    public Transform GetBtn(EqCmd eq)
    {
        if (eq == null)
        {
            return null;
        }
        if (dic_cmd_btn.ContainsKey(eq))
        {
            return dic_cmd_btn[eq].transform;
        }
        return null;
    }

    public Transform GetBtn(SD_Cmd sd)
    {
        if (sd == null)
        {
            return null;
        }
        // A linear scan that returns the first bound command with a matching definition, in
        // dictionary enumeration order.
        foreach (var item in dic_cmd_btn)
        {
            if (item.Key.sd == sd)
            {
                return item.Value.transform;
            }
        }
        return null;
    }

    public enum CMD_TYPE
    {
        STG_CMD,
        CMD
    }
}
