/*
 * A command-style hero menu that rebuilds its list from the CMD_BTN resource prefab on every
 * Render. It makes one button per item and then adds empty placeholders up to the menu's
 * item_limit.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_HeroMenu_CMD : UI_HeroMenuBase
{
    public Image avatar;
    public Transform list_cmd;

    public override void Render(HeroMenu render_menu)
    {
        base.Render(render_menu);

        UI_Tool_Libiary.DestroyChildren(list_cmd, true);

        GameObject cmd_ori = Resources.Load<GameObject>("CMD_BTN");

        for (int a = 0; a < menu.items.Count; a += 1)
        {
            CMD_BTN temp = UI_Tool_Libiary.ReplaceOrAddItemToList<CMD_BTN>(list_cmd, cmd_ori, a);
            dic_btn.Add(menu.items[a], temp);
            menu.items[a].RenderBTN(temp);
            if (temp == selected_btn)
            {
                temp.Select();
            }
        }

        // With an item_limit of -1, or one at or below the item count, no placeholders are added;
        // a limit of 4 with 2 items leaves 2 empty slots.
        for (int a = menu.items.Count; a < menu.item_limit; a += 1)
        {
            CMD_BTN temp = UI_Tool_Libiary.ReplaceOrAddItemToList<CMD_BTN>(list_cmd, cmd_ori, a);
            temp.RenderEmpty();
        }
    }


}
