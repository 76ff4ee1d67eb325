/*
 * Command list window. Each Show routes clicks from the shared command display to OnPoolCmdClick,
 * which opens the info popup for the clicked command and ignores buttons without one.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_MAIN_CmdList : UI_WINDOW
{

    public UI_CMD_DISPLAY       cmd_display;

    [Header("Fliter About")]
    public TextMeshProUGUI      txt_fliter;

    public override void Show(bool sfx = true)
    {
        base.Show(sfx);
        this.cmd_display.callback_btnclk = this.OnPoolCmdClick;
        cmd_display.Show();
    }

    private void OnPoolCmdClick(CMN_BTN btn)
    {
        if (btn.data_sdcmd == null)
        {
            return;
        }

        SingletonCMN<UI_Manager>.self.GetWindow<UI_POP_CMD_INFO>("pop_cmd_info").Show(btn.data_sdcmd);
    }
}
