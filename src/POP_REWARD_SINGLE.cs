/*
 * A reward popup for one command item or one hero tech. Show picks which button to display from
 * the item's res_type. Confirm hides the window and passes the item to RedeemRewardWithFly from
 * fly_from's position, with the callback inside the completion action.
 */
using UnityEngine;
using UnityEngine.UI;
using static ConstData;
using static CLEF;

public class POP_REWARD_SINGLE : UI_WINDOW
{
    public Button btn_confirm;
    public CMD_BTN item_btn;
    public UI_TECH_BTN tech_btn;
    public GameObject fly_from;
    Item item;

    public System.Action callback;
    private void Awake()
    {
        btn_confirm.onClick.AddListener(OnBtn_Confirm);
    }

    public void Show(Item _item, System.Action cb)
    {
        base.Show(true);
        item = _item;
        callback = cb;

        // Other resource types leave both buttons as they were.
        if (item.res_type == Item.ResType.FIXED_CMD_ITEM)
        {
            item_btn.gameObject.SetActive(true);
            tech_btn.gameObject.SetActive(false);
            item_btn.SetData(item);
            item_btn.Render();
        }
        else if (item.res_type == Item.ResType.FIXED_HERO_TECH)
        {
            item_btn.gameObject.SetActive(false);
            tech_btn.gameObject.SetActive(true);
            tech_btn.data = _item.sd_tech;
            tech_btn.EVNET_CLICK = UI_TECH_BTN.ShowInfo;
            tech_btn.Render();
        }

    }

    public void OnBtn_Confirm()
    {
        Hide(true);
        // The callback runs only when RedeemRewardWithFly invokes this lambda.
        CPMENU.self.RedeemRewardWithFly(item, fly_from.transform.position, () =>
        {
            callback?.Invoke();
        });
    }
}
