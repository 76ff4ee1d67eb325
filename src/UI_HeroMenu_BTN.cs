/*
 * Binds menu items to a fixed set of child buttons under list_btn by index and hides any button
 * past the item count. When there are more items than children, the extra items get no button.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_HeroMenu_BTN : UI_HeroMenuBase
{
    public Image avatar;
    public Transform list_btn;

    public override void Render(HeroMenu render_menu)
    {
        base.Render(render_menu);
        for (int a = 0; a < list_btn.childCount; a += 1)
        {
            Transform btn = list_btn.GetChild(a);
            if (a >= menu.items.Count)
            {
                btn.gameObject.SetActive(false);
                continue;
            }
            var temp = btn.GetComponent<CMN_BTN>();

            // dic_btn was cleared by base Render, so each item is added once per render.
            dic_btn.Add(menu.items[a], temp);
            menu.items[a].RenderBTN(temp);
        }

    }

}
