/*
 * Purchase popup for the full game. It shows the localized price, pauses the stage under
 * "BUY_FORMAL_EDITION" while open, and counts the seconds it stays open. On success or failure it
 * reports the result and the elapsed time to the caller's callback and to TAManager, tagged with
 * the scene it was opened from. Hide releases the pause and resets the scene to NONE.
 */
using System;
using UnityEngine;
using TMPro;

public class UI_POP_BUY_FORMAL_EDITION : UI_WINDOW
{
    public TextMeshProUGUI txt_price;

    Action<bool,float> cb_buy;
    float timer;
    TAManager.PURCHASE_SCENE cur_scene;
    public override void Show(bool sfx = true)
    {
        base.Show(sfx);

        if (STG.self != null)
            STG.self.Pause("BUY_FORMAL_EDITION");

        // The plain Show clears the callback and the timer. The scene overload calls it first and
        // only then sets the callback and scene, so that order must be kept.
        cb_buy = null;
        timer = 0;
        txt_price.text = SingletonCMN<PurchaseHelper>.self.GetProductLocalPrice();
    }
    public void Show( TAManager.PURCHASE_SCENE scene, Action<bool,float> callback = null )
    {
        Show(true);

        cb_buy = callback;
        // The analytics report is added after the caller's callback, so it runs second.
        cb_buy += (result,time)=>
        {
            // cur_scene is read when the callback runs, not when it is created.
            SingletonCMN<TAManager>.self.Purchase( result ? TAManager.PURCHASE_ACTION.PURCHASE : TAManager.PURCHASE_ACTION.LEAVE, cur_scene, time );
        };

        cur_scene = scene;
    }

    public void OnBtn_BuyNow()
    {
        var _window = SingletonCMN<UI_Manager>.self.GetWindow<UIPOPUP_General>("pop_general", true);
        _window.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "hint_save_and_purchase_2"), true);
        _window.SetButton1(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "btn_confirm"), () =>
        {
            SingletonCMN<PurchaseHelper>.self.TryPurchasedGame( (result)=>
            {
                if( result == true )
                    OnPurchaseDone();
                else
                    OnPurchaseFail();
            } );
        });
    }

    public void OnPurchaseDone()
    {
        // The callback runs before Hide because Hide resets cur_scene to NONE.
        cb_buy?.Invoke(true,timer);

        Hide(true);
    }

    public void OnPurchaseFail()
    {
        cb_buy?.Invoke(false,timer);

        Hide(true);
    }

    public override void Hide(bool sfx = true)
    {
        base.Hide(sfx);

        if (STG.self != null)
            STG.self.UnPause("BUY_FORMAL_EDITION");

        cur_scene = TAManager.PURCHASE_SCENE.NONE;
    }

    private void Update()
    {
        // Gives the seconds elapsed since the last Show.
        timer +=Time.deltaTime;
    }
}
