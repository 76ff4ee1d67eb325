/*
 * One reward choice. Render shows the item in a command button, made once, that opens the item's
 * info popup when selected. SetSelect swaps the background sprite and toggles the tick, and
 * OnClk_Tick reports this choice through cb_click.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI_CP_LevelReward_Choice : MonoBehaviour
{
    public MulSp msp;
    CMN_BTN btn;
        
    public System.Action<UI_CP_LevelReward_Choice> cb_click;

    public Item data_item;

    public Image tick;

    public void Render(Item item)
    {
        data_item = item;
        // The button is created once and reused, so later Render calls only rebind the data and
        // handler.
        if (btn == null)
        {
            btn = CMN_BTN.CreatBtn_CMD(transform);
            (btn as CMD_BTN).render_new_state = true;
        }
        btn.SetData(item, null);
        btn.Render();
        btn.Event_Select = (CMN_BTN b) =>
        {
            // Reads data_item when clicked, so the popup shows the item from the latest Render.
            data_item.ShowInfoPop();
        };
    }

    public void SetSelect(bool value)
    {
        msp.setSprite(value ? 1 : 0);

        tick.gameObject.SetActive(value?true:false);
    }

    public void OnClk_Tick()
    {
        cb_click?.Invoke(this);
    }
}
