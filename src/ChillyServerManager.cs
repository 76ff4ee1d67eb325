/*
 * Wraps the account and payment SDK in a lazily created singleton that tracks whether the full
 * game was bought. Init must finish first: it bootstraps the service, registers the login handler
 * and shows the account UI. A successful login runs, in order, the order-history check, the SKU
 * fetch and a silent Restore that copies the purchased flag into the main save, then invokes
 * Callback_LoginProcess. TryPurchase buys the first SKU found and Restore re-syncs the saved flag,
 * each reporting through localized popups.
 */
using System.Threading.Tasks;
using ChillyRoom.RealName;
using ChillyRoom.Services.Accounts;
using ChillyRoom.Services.Accounts.Features;
using ChillyRoom.Services.Accounts.Features.Payment;
using ChillyRoom.Services.Accounts.Sdk;
using ChillyRoom.Services.Accounts.Utils;
using ChillyRoom.Services.Accounts.Utils.UI;
using UnityCommon.UI;
using UnityEngine;


public class ChillyServerManager
{
    private static ChillyServerManager _self;
    public static ChillyServerManager self
    {
        get
        {
            if(_self==null)
            {
                _self = new ChillyServerManager();
            }
            return _self;
        }
    }
    
    public ChillyRoomSdkClient.ChillyRoomService _sdk;
    /// <summary>
    /// First SKU returned by ListSku; TryPurchase buys only this one.
    /// </summary>
    public ChillyRoom.Payment.V1.SKU sku_fullgame;
    public bool inited;
    public bool login;
    /// <summary>
    /// Set once sku_fullgame is non-null after AcuqireSkuList.
    /// </summary>
    public bool sku_got;
    /// <summary>
    /// Set only when ListOrder returns data without error; Restore takes it as the sign of a
    /// successful check.
    /// </summary>
    public bool order_history_checked;
    public bool purchased;

    /// <summary>
    /// This is async void, so callers cannot await it; _sdk stays null until Bootstrap returns, and
    /// methods that use it need this to have finished.
    /// </summary>
    public async void Init(bool auto_login = false)
    {
        _sdk = await ChillyRoomSdkClient.ChillyRoomService.Bootstrap(SystemLanguage.Chinese);
        _sdk.AddAccountsIntegration().AddPaymentIntegration();
        SdkEvents.LoginResultAction += SdkEvent_LoginResult;
        inited = true;
        if(auto_login)
            TryLogin();
        ShowUI();
    }

    public void ShowTestUI()
    {
        _sdk.Accounts.ShowUIRightBottom();
        // Listeners are removed first so repeated ShowTestUI calls leave a single handler on the
        // cloud-save button.
        AccountSdkUIFacade.GetAccountSdkUIFacade().CloudSaveInfoBtn.onClick.RemoveAllListeners();
        AccountSdkUIFacade.GetAccountSdkUIFacade().CloudSaveInfoBtn.onClick.AddListener(()=>
        {
            UIWindowDialog dialog = UIWindowDialog.ShowDialog(
                AccountSdkUIFacade.GetCloudSaveCanvas(),
                "",
                SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI","hint_save_and_purchase_1"),
                null,
                null ,
                CommonUiUtil.DialogOption.BtnOk
            );
            dialog.SetTitleActive(false);
            dialog.contentText.resizeTextForBestFit = true;
            dialog.contentText.resizeTextMaxSize = 32;
        }
        );
    }

    public void HideTestUI()
    {
        _sdk.Accounts.HideUIRightBottom();
    }

    public void ShowUI()
    {
        _sdk.Accounts.ShowUiView();
        ShowTestUI();
    }

    public void HideUI()
    {
        _sdk.Accounts.HideUiView();
    }

    public async void TryLogin()
    {
        await _sdk.Accounts.Login();

    }
    
    private async void SdkEvent_LoginResult(ChillyRoom.Services.Core.IResult<ChillyRoom.Services.Accounts.Sdk.AccountSuccessResult, ChillyRoom.Services.Core.Failure<ChillyRoom.Services.Accounts.Sdk.AccountFailResult>> result)
    {
        // Failed login results change nothing.
        if(result.IsOk())
        {
            login = true;
            // The logout handler is attached on each successful login and detached in OnLogOut
            // when logout succeeds.
            SdkEvents.LogoutAction += OnLogOut;

            // History check and SKU fetch are awaited in sequence; Restore(false) then skips a
            // second history check when this one succeeded and shows no popup.
            await CheckHistoryOrder();
            await AcuqireSkuList();
            Restore(false);
            Callback_LoginProcess?.Invoke();
        }
    }


    public System.Action Callback_LoginProcess;

    void OnLogOut(bool result)
    {
        if(result)
        {   login = false;
            SdkEvents.LogoutAction -= OnLogOut;
            // A successful logout immediately opens login again.
            TryLogin();
        }
    }
    public async Task CheckHistoryOrder()
    {
        var orderList = await _sdk.Payment.ListOrder();
        if(orderList==null)
        {
            Debug.LogError("sku list is null");
        }
        else
        if(orderList.Error != null)
        {
            Debug.LogError("error:" + orderList.Error);
        }
        else
        if(orderList.Data == null)
        {
            Debug.LogError("orderlist.Data is null");
        }
        else
        {
            // purchased is reset, then set if any order is confirmed or consumed; confirmed orders
            // are also passed to ConfirmOrder.
            purchased = false;
            var first = true;
            foreach (var item in orderList.Data)
            {
                string.Format("ITEM orderId={0} skuId={1} skuName={2} orderStat={3} received={4}",item.Order.Id,item.Order.Sku_id,item.Order.Sku_name,item.Order.Status,item.Received);
                if(item.Order.Status==ChillyRoom.Payment.V1.OrderStatus.ORDERSTATUS_CONFIRMED
                ||item.Order.Status==ChillyRoom.Payment.V1.OrderStatus.ORDERSTATUS_CONSUMED)
                {
                    purchased = true;
                    Debug.Log("CheckHistoryOrder purchased");
                    if(item.Order.Status==ChillyRoom.Payment.V1.OrderStatus.ORDERSTATUS_CONFIRMED)
                        _sdk.Payment.ConfirmOrder(item.Order);
                }
            }
            if(!purchased)
            {
                Debug.Log("CheckHistoryOrder not purchased");
            }
            order_history_checked = true;
        } 


    }
    public async Task AcuqireSkuList()
    {
        var skulist = await _sdk.Payment.ListSku();
        if(skulist==null)
        {
            Debug.LogError("sku list is null");
        }
        else
        if(skulist.Error != null)
        {
            Debug.LogError("error:" + skulist.Error);
        }
        else
        if(skulist.Data == null)
        {
            Debug.LogError("skulist.Data is null");
        }
        else
        {
            // Only the first SKU is kept; the loop breaks after one item.
            foreach (var sku in skulist.Data)
            {
                sku_fullgame = sku;
                break;
            }
        }

        // Checks the field rather than this call's data, so a SKU kept from an earlier call still
        // counts.
        if(sku_fullgame==null)
        {
            Debug.LogError("Can not get sku list / none in sku list");
        }else
        {
            Debug.Log("Sku get" + sku_fullgame.Id);
            sku_got = true;
        }
    }

    public async void TryPurchase()
    {
        if(!sku_got||sku_fullgame==null)
        {
            Debug.LogError("TryPurchase while sku is not got");
            SingletonCMN<UI_Manager>.self.popup_general.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI","hint_buy_fail"),false);
            Callback_PurchaseProcess?.Invoke();
            return;
        }

        Debug.Log("TryPurchase: " + sku_fullgame.Id);

        // With real-name checks on, the price goes to CanPurchase, whose first item allows the
        // purchase and second holds the message shown on refusal; that refusal returns without
        // invoking Callback_PurchaseProcess.
        if(SingletonCMN<GlobalObject>.self.allow_realname)
        {
            var result = EasyRealNameAgent.CanPurchase(sku_fullgame.Price);
            if(!result.Item1)
            {
                Debug.Log("purchase fail: " + result.Item2);
                SingletonCMN<UI_Manager>.self.popup_general.Show(result.Item2,false);
                return;
            }
        }


        // Requests quantity 1 of the full-game SKU.
        var payResult = await _sdk.Payment.Purchase(sku_fullgame.Id,1);
        var error = payResult.Error;
        
        if(error!=null)
        {
            SingletonCMN<UI_Manager>.self.popup_general.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI","hint_buy_fail"),false);
            Debug.Log("purchase error" + error);
        }
        else
        {
            // On success the flag is set in memory and the order confirmed; this method does not
            // write the main save.
            var order = payResult.Unwrap();
            Debug.Log("purchase success with order" + order.Id);
            purchased = true;
            SingletonCMN<UI_Manager>.self.popup_general.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI","hint_buy_success"),false);

            _sdk.Payment.ConfirmOrder(order);
            Debug.Log("ConfirmOrder with order" + order.Id);
        }
        // Runs after success or an SDK error, and never after the real-name refusal above.
        Callback_PurchaseProcess?.Invoke();
    }

    public System.Action Callback_PurchaseProcess;
    public async void Restore(bool show_hint = true)
    {
        // A failed check leaves order_history_checked false, so succ stays false and the main save
        // is untouched.
        if(!order_history_checked)
        {
            await CheckHistoryOrder();
        }
        bool succ = false;
        if(order_history_checked)
        {
            succ = true;
            SingletonCMN<GlobalObject>.self.main.game_purchased = purchased;
            SingletonCMN<GlobalObject>.self.Save_Main();
        }
        if(show_hint)
        {
            // Only with show_hint is PurchaseHelper.restoring cleared and a success or failure
            // popup shown.
            SingletonCMN<PurchaseHelper>.self.restoring = false;
                if(succ)
                {
                    SingletonCMN<UI_Manager>.self.popup_general.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI","hint_restore_succ"),false);
                }
                else
                {
                    SingletonCMN<UI_Manager>.self.popup_general.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI","hint_restore_fail"),false);
                }
        }
    }




}
