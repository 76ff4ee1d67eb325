/*
 * Routes restore, price and full-game purchase requests to the store for the build's target
 * channel. Domestic_Channels go through the server manager, the Steam channel is granted the game
 * at once, and all other channels use IAPManager with the product id buy_formal_edition. Purchase
 * results are saved into GlobalObject's main data.
 */
using System;
using UnityEngine;
using static CLEF;
using static ConstData;
public class PurchaseHelper : SingletonCMN<PurchaseHelper>
{
    Action<bool> CALLBACK_PURCHASED;
    public bool restoring;
    protected override void Init()
    {
        base.Init();
    }

    public void Restore()
    {
        // While restoring is true, further Restore calls return at once.
        if (restoring) return;
        restoring = true;
        if (GlobalObject.self.target_channel == TARGET_CHANNEL.Domestic_Channels)
        {
            ChillyServerManager.self.Restore(true);
        }
        else
        {
            IAPManager.self.Restore();
        }
    }

    public string GetProductLocalPrice()
    {
        if (GlobalObject.self.target_channel == TARGET_CHANNEL.Domestic_Channels)
        {
            // An empty string is returned until the server manager has a full-game SKU.
            if (ChillyServerManager.self.sku_fullgame == null) return "";
            return ChillyServerManager.self.sku_fullgame.Loc_price;
        }
        else
        {
            return IAPManager.self.GetProductPrice("buy_formal_edition");
        }
    }

    public void TryPurchasedGame(Action<bool> cb = null)
    {
        // The stored callback serves only the server path; the IAP path receives cb directly.
        CALLBACK_PURCHASED = cb;
        

        if (GlobalObject.self.target_channel == TARGET_CHANNEL.Steam)
        {
            // The Steam channel reports success before the purchased flag is set and saved.
            cb?.Invoke(true);
            GlobalObject.self.main.game_purchased = true;
            GlobalObject.self.Save_Main();
            return;
        }
        else if (GlobalObject.self.target_channel == TARGET_CHANNEL.Domestic_Channels)
        {
            // The handler is added for each attempt and removes itself when it is called, so each
            // result reaches the stored callback once.
            ChillyServerManager.self.Callback_PurchaseProcess += OnPurchase_ChillyServer;
            ChillyServerManager.self.TryPurchase();
        }
        else
        {
            IAPManager.self.TryPurachse("buy_formal_edition", cb);
        }
    }

    void OnPurchase_ChillyServer()
    {
        ChillyServerManager.self.Callback_PurchaseProcess -= OnPurchase_ChillyServer;
        GlobalObject.self.main.game_purchased = ChillyServerManager.self.purchased;
        GlobalObject.self.Save_Main();
        CALLBACK_PURCHASED?.Invoke(ChillyServerManager.self.purchased);
    }
}
