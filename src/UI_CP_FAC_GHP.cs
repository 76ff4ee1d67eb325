/*
 * Shop window. On its first Show it creates an empty shop_items list and builds the button list
 * from it, wiring each button's selection to OnBtnSelect. Leaving deactivates the object and runs
 * cb_complete if it is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_CP_FAC_GHP : UI_WINDOW
{
    public UI_BTN_LIST buy_list;

    public List<Item> shop_items;

    public System.Action cb_complete;

    bool init;
    

    public override void Show(bool instant = false)
    {
        base.Show(instant);

        // The init flag means the list is created and built only on the first Show, not on later
        // ones.
        if (!init)
        {            
            init = true;

            shop_items = new List<Item>();

            UpdateBuyList();
        }
    }

    void UpdateBuyList()
    {
        buy_list.ClearBtns();
        buy_list.CreateList(shop_items, (CMN_BTN btn) =>
        {
            btn.Event_Select = OnBtnSelect;
        });
    }

    public void OnBtnSelect(CMN_BTN btn)
    {
        if (btn.data_cmd == null) return;
    }

    public void OnSellSelected(EqCmd obj)
    {
    }

    public void OnBtn_LeaveStage()
    {
        gameObject.SetActive(false);
        if (cb_complete != null) cb_complete();
    }
}
