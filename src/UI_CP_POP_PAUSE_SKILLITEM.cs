using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the hero's equipped items from the campaign menu's script through a command list renderer.
/// Tapping an item opens the command info popup, which offers a delete button guarded by a
/// confirmation popup. Deleting removes the item from the same list the renderer draws and then
/// re-renders.
/// </summary>
public class UI_CP_POP_PAUSE_SKILLITEM : UI_WINDOW
{
    public UI_STG_CMD_LIST_RENDERER cmd_renderer;

    public override void Show( bool sfx = true )
    {
        base.Show( sfx );
        // The renderer is handed the hero's eq_item list itself, so removals from that list show
        // up on the next Refreash.
        cmd_renderer.render_cmds = CPMENU.cpscript.heroData.eq_item;
        cmd_renderer.use_drag_index = true;
        cmd_renderer.Refreash();

        // Select handlers are attached after Refreash, to the buttons it has just produced.
        foreach( var __cmd_button in cmd_renderer.render_ui )
        {
           __cmd_button.Event_Select = ShowItemInfo;
        }
    }


    public void ShowItemInfo( CMN_BTN btn )
    {
        // Slots without a command open nothing.
        if( btn.data_cmd == null )
            return;

        SingletonCMN<UI_Manager>.self.popup_cmd_info.Show(btn.data_cmd );
        SingletonCMN<UI_Manager>.self.popup_cmd_info.SetBtn(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "btn_delete"), () => {
            SingletonCMN<UI_Manager>.self.popup_general.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "text_delete"), false);
            SingletonCMN<UI_Manager>.self.popup_general.SetButton1(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "btn_confirm"), () => {
                // The command info popup is hidden before the list is redrawn.
                CPMENU.cpscript.heroData.eq_item.Remove( btn.data_cmd );
                SingletonCMN<UI_Manager>.self.popup_cmd_info.Hide();
                cmd_renderer.Refreash();
            });
        });
    }

}
