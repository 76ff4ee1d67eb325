/*
 * Base window that shows a HeroMenu's title and description and maps each menu item to its button
 * in dic_btn, which subclasses fill after calling base Render. Buying takes two clicks: the first
 * click on an item selects its button and shows its context, and a second click on the selected
 * button buys the item if it is affordable. Update renders everything again when dirty, and
 * otherwise refreshes every button each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_HeroMenuBase : UI_WINDOW
{
    public TextMeshProUGUI text_title;
    public TextMeshProUGUI text_des;
    [HideInInspector]
    public CMN_BTN selected_btn;
    [HideInInspector]
    public HeroMenu menu;
    [HideInInspector]
    public bool dirty;
    [HideInInspector]
    public Dictionary<HeroMenuItem, CMN_BTN> dic_btn = new Dictionary<HeroMenuItem, CMN_BTN>();

    public virtual void Render(HeroMenu render_menu)
    {
        dirty = false;
        menu = render_menu;

        // Cleared so that subclasses can add every item again; without this, Dictionary.Add would
        // throw on an item already present.
        dic_btn.Clear();

        text_title.text = menu.sd.title;
        text_des.text = menu.sd.des;

    }
    public override void Hide(bool sfx = true)
    {
        base.Hide(sfx);
        // Hiding any hero menu switches the bottom command bar back to skill mode.
        STG.self.ui.bottom_cmds.TryChangeMode(UI_STG_BOTTOM.SHOW_MODE.SKILL);
    }
    public virtual void DeSelectBtn()
    {
        selected_btn?.DeSelect();
        selected_btn = null;
    }
    public virtual void OnItemSelected(HeroMenuItem item)
    {
        if (!dic_btn.ContainsKey(item))
        {
            // An item with no button clears the current selection instead.
            DeSelectBtn();
            return;
        }

        if (dic_btn[item].selected)
        {
            if (item.CanAfford())
            {
                item.Call();
                DeSelectBtn();

                if (!string.IsNullOrEmpty(item.vfx))
                {
                    // The effect appears at the menu node's world position and only after a
                    // successful purchase.
                    VEffect.CreateAtPos(item.vfx, STG.toWP(menu.node.pos));
                }
                
            }
        }
        else
        {


            if (selected_btn != null)
            {
                selected_btn.DeSelect();
            }

            dic_btn[item].Select();
            selected_btn = dic_btn[item];

            if (dic_btn[item].data_sdcmd == null)
            {
                STG.self.ui.eqbtn_context.SetContext(item.sd.title, item.sd.des);
            }
            else
            {
                STG.self.ui.eqbtn_context.SetBtn(dic_btn[item]);
            }
        }
    }

    protected virtual void Update()
    {
        if (dirty)
        {
            Render(menu);
        }
        else
        {
            foreach (var pair in dic_btn)
            {
                pair.Key.RenderBTN(pair.Value);
            }
            // Runs after every RenderBTN, so the selected look is the last one applied in the
            // frame.
            selected_btn?.Select();
        }

    }
}
