/*
 * Runs in-app purchasing for one non-consumable product on top of Unity IAP, and acts as the store
 * listener. Init registers the product and starts asynchronous initialization. Until the store
 * hands over both controller and extensions, purchases, price queries and restores are refused.
 * TryPurachse records the caller's callback and a busy flag before asking the store to buy, and
 * the store answers through ProcessPurchase or OnPurchaseFailed. Each answer shows a popup whose
 * own callback clears the busy flag and reports the result, so the caller hears the outcome only
 * when that popup calls back.
 */
using System;

using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : SingletonCMN<IAPManager>, IStoreListener
{
    public const string FORMAL_EDITION = "buy_formal_edition";

    /// <summary>
    /// Both stay null until OnInitialized runs; IsInitialized treats either one being null as not
    /// ready.
    /// </summary>
    IStoreController controller;
    IExtensionProvider extensions;

    protected override void Init()
    {
        base.Init();
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(FORMAL_EDITION, ProductType.NonConsumable);

        if (SingletonCMN<GlobalObject>.self.allow_debug)
        {
            StandardPurchasingModule.Instance().useFakeStoreAlways = true;
        }
        Debug.Log("IAP start initialize");
        UnityPurchasing.Initialize(this, builder);
    }

    public bool IsInitialized()
    {
        return controller != null && extensions != null;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("IAP initialize success");
        this.controller = controller;
        this.extensions = extensions;
    }

    /// <summary>
    /// Only logs. The controller stays null, so later purchases return NOT_INITIALIZED and Restore
    /// shows its failure popup.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogWarning("IAP initialize failed:" + error);
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.LogWarning("IAP purchase failed:" + failureReason);

        // A duplicate transaction is handled as a success: the product is granted again through
        // DoPurachse and the caller gets true.
        if (failureReason == PurchaseFailureReason.DuplicateTransaction)
        {
            DoPurachse(product);
            SingletonCMN<UI_Manager>.self.popup_general.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "hint_buy_success"));
            // The busy flag is cleared only here, so new purchases stay blocked until the popup
            // runs this callback; clearing both callbacks afterwards stops a later popup from
            // reporting this purchase again.
            SingletonCMN<UI_Manager>.self.popup_general.callback = () => 
            {
                puraching = false;
                
                callback?.Invoke(true);
                callback = null;
                SingletonCMN<UI_Manager>.self.popup_general.callback = null;
            };
        }
        else
        {
            SingletonCMN<UI_Manager>.self.popup_general.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "hint_buy_fail"));
            SingletonCMN<UI_Manager>.self.popup_general.callback = () => {
                puraching = false;
                
                callback?.Invoke(false);
                callback = null;
                SingletonCMN<UI_Manager>.self.popup_general.callback = null;
            };
        }
    }

    /// <summary>
    /// Unity IAP calls this for each successful purchase; returning Complete tells the store the
    /// transaction is finished, so it is not delivered again.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs purchaseEvent)
    {
        Debug.Log("IAP purachase success");
        DoPurachse(purchaseEvent.purchasedProduct);
        
        SingletonCMN<UI_Manager>.self.popup_general.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "hint_buy_success"));
        SingletonCMN<UI_Manager>.self.popup_general.callback = () =>
        {
            puraching = false;
            
            callback?.Invoke(true);
            callback = null;
            SingletonCMN<UI_Manager>.self.popup_general.callback = null;
        };
        return PurchaseProcessingResult.Complete;
    }

    public enum TryPurchaseResult
    {
        OK,
        NOT_INITIALIZED,
        NO_PRODUCT,
        DURING_PURCHASE,
        REAL_NAME
    }

    /// <summary>
    /// Set when a purchase starts and cleared by the result popup's callback; while it is set,
    /// m_TryPurachse refuses new purchases.
    /// </summary>
    bool puraching = false;
    Action<bool> callback;
    /// <summary>
    /// On OK the result arrives later through the listener. On a refusal a popup is shown at once,
    /// and its callback reports false straight to cb, because the stored callback was never set.
    /// For REAL_NAME, m_TryPurachse has already shown the reason.
    /// </summary>
    public TryPurchaseResult TryPurachse(string id, Action<bool> cb = null)
    {
        var result = m_TryPurachse(id, cb);
        switch (result)
        {
            case TryPurchaseResult.OK:
                return result;
            case TryPurchaseResult.REAL_NAME:
                // special: 
                // 1. check's already alerted by the prompt in m_TryPurachse
                // 2. self.callback can't have value since puraching is not started
                break;
            default:
                SingletonCMN<UI_Manager>.self.popup_general.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "hint_buy_fail"));
                break;
        }

        SingletonCMN<UI_Manager>.self.popup_general.callback = () =>
        {
            cb?.Invoke(false);
            SingletonCMN<UI_Manager>.self.popup_general.callback = null;
        };
        
        return result;
    }
    TryPurchaseResult m_TryPurachse(string id, Action<bool> cb = null)
    {
        if (!IsInitialized())
        {
            Debug.LogWarning("IAP doesn't initialized");
            return TryPurchaseResult.NOT_INITIALIZED;
        }

        Product product = controller.products.WithID(id);
        if (product == null)
        {
            Debug.LogWarning("IAP doesn't have product");
            return TryPurchaseResult.NO_PRODUCT;
        }

        if (puraching)
        {
            Debug.LogWarning("IAP is puraching");
            return TryPurchaseResult.DURING_PURCHASE;
        }

        // With real-name checking on, the product's local price is cast to float and checked; a
        // refusal shows its reason and returns before the flag or callback are set.
        if (SingletonCMN<GlobalObject>.self.allow_realname)
        {
            (bool is_adult, string reason, float remaining_purchase_quota) = ChillyRoom.RealName.EasyRealNameAgent.CanPurchase((float)product.metadata.localizedPrice);
            if (!is_adult)
            {
                Debug.Log("purchase fail: " + reason);
                SingletonCMN<UI_Manager>.self.popup_general.Show(reason);
                return TryPurchaseResult.REAL_NAME;
            }
        }

        // Flag and callback are set before InitiatePurchase, so they are in place whenever the
        // store answers.
        puraching = true;
        callback = cb;
        controller.InitiatePurchase(product);
        return TryPurchaseResult.OK;
    }

    /// <summary>
    /// Only the formal-edition id has an effect: it sets the purchased flag in the main save data
    /// and saves it at once. Other ids are ignored.
    /// </summary>
    void DoPurachse(Product product)
    {
        if (product.definition.id == FORMAL_EDITION)
        {
            SingletonCMN<GlobalObject>.self.main.game_purchased = true;
            SingletonCMN<GlobalObject>.self.Save_Main();
        }
    }

    /// <summary>
    /// Returns the store's localized price text, or an empty string if the store is not ready or
    /// the id is unknown.
    /// </summary>
    public string GetProductPrice(string id)
    {
        if(!IsInitialized()) {
            return "";
        }

        Product product = controller.products.WithID(id);
        if (product == null)
        {
            Debug.LogWarning("IAP doesn't have product");
            return "";
        }

        return product.metadata.localizedPriceString;
    }

    /// <summary>
    /// Uses the platform's store extension: Apple for both iOS channels and Google Play for
    /// GooglePlay. Other channels do nothing and show no popup. The callback clears
    /// PurchaseHelper's restoring flag and shows success or failure.
    /// </summary>
    public void Restore()
    {
        if(!IsInitialized())
        {
            SingletonCMN<UI_Manager>.self.popup_general.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "hint_restore_fail"));
            return;
        }
        
        if (SingletonCMN<GlobalObject>.self.target_channel == TARGET_CHANNEL.IOS || SingletonCMN<GlobalObject>.self.target_channel == TARGET_CHANNEL.IOS_CN)
        {
            extensions.GetExtension<IAppleExtensions>().RestoreTransactions((result) => {
                SingletonCMN<PurchaseHelper>.self.restoring = false;
                
                if(result)
                {
                    SingletonCMN<UI_Manager>.self.popup_general.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "hint_restore_succ"));
                }
                else
                {
                    SingletonCMN<UI_Manager>.self.popup_general.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "hint_restore_fail"));
                }
            });
        }
        else if (SingletonCMN<GlobalObject>.self.target_channel == TARGET_CHANNEL.GooglePlay)
        {
            extensions.GetExtension<IGooglePlayStoreExtensions>().RestoreTransactions((result) => {
                SingletonCMN<PurchaseHelper>.self.restoring = false;
                
                if (result)
                {
                    SingletonCMN<UI_Manager>.self.popup_general.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "hint_restore_succ"));
                }
                else
                {
                    SingletonCMN<UI_Manager>.self.popup_general.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "hint_restore_fail"));
                }
            });
        }
    }
}
