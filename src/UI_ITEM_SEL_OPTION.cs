/*
 * One command entry in a selection list. SetData shows the command's description and button, and
 * wires btn_sel to report sd_cmd through callback. The command button opens the command info popup
 * instead. RenderSelect swaps the background sprites, recolours the text and pulses the content
 * when selected.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class UI_ITEM_SEL_OPTION : MonoBehaviour
{
    public Transform content;

    public MulSp[] mul_bg;
    public CMD_BTN btn_cmd;

    public Button btn_sel;
    public TextMeshProUGUI txt_des;

    public SD_Cmd sd_cmd;
    public System.Action<SD_Cmd> callback;

    public Color col_txt_normal;
    public Color col_txt_select;

    public void SetData(SD_Cmd _sd_cmd)
    {
        sd_cmd = _sd_cmd;
        txt_des.text = sd_cmd.display_des;

        // Removes old listeners first, so a reused widget reports only its current command.
        btn_sel.onClick.RemoveAllListeners();
        btn_sel.onClick.AddListener(this.OnClick);
        btn_cmd.gameObject.SetActive(true);
        SetBtn(btn_cmd, sd_cmd);
    }


    protected void SetBtn(CMD_BTN cmd_btn, SD_Cmd cmd)
    {
        cmd_btn.SetData(cmd, null);
        cmd_btn.Render();
        cmd_btn.Event_Select = (CMN_BTN btn) =>
        {
            // Opens the popup for the command carried by the clicked button.
            SingletonCMN<UI_Manager>.self.GetWindow<UI_POP_CMD_INFO>("pop_cmd_info").Show(btn.data_sdcmd);
        };
    }


    public void RenderSelect(bool selected)
    {
        foreach (MulSp mul in mul_bg)
            mul.setSprite(selected ? 1 : 0);
        if (selected)
        {
            txt_des.color = col_txt_normal;            
            UI_Tool_Libiary.DanceScale(content, 1.03f, 0.1f);
        }
        else
        {
            txt_des.color = col_txt_select;
        }
    }

    public void OnClick()
    {
        callback?.Invoke(sd_cmd);
    }
}
