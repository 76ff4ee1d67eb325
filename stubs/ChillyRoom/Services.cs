// Stand-in for the studio's ChillyRoom services SDK (accounts and payment), local with no server: sign-in is a guest
// login reported through SdkEvents on the next frame; payment lists one SKU and no orders, every purchase and confirmation fails.
// Nothing here approves a purchase (a test approves one at the store stand-in, StandardPurchasingModule.TestApprovePurchase).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ChillyRoom.Payment.V1;
using ChillyRoom.Services.Accounts;
using ChillyRoom.Services.Accounts.Features.Payment;
using ChillyRoom.Services.Accounts.Utils.UI;
using ChillyRoom.Services.Core;
using UnityEngine;

namespace ChillyRoom.Services.Core
{
    public interface IResult<out T, out E>
    {
        bool IsOk();
        T Unwrap();
    }

    public class Failure<T>
    {
        public T Reason { get; }
        public Failure(T reason) { Reason = reason; }
        public override string ToString() => Reason?.ToString() ?? "";
    }

    public class Result<T, E> : IResult<T, E> where E : class
    {
        public T Data { get; }
        public E Error { get; }
        Result(T data, E error) { Data = data; Error = error; }
        public static Result<T, E> Ok(T data) => new Result<T, E>(data, null);
        public static Result<T, E> Fail(E error) => new Result<T, E>(default, error);
        public bool IsOk() => Error == null;
        public T Unwrap() => Error == null ? Data : throw new InvalidOperationException(Error.ToString());
    }
}

namespace ChillyRoom.Payment.V1
{
    public enum OrderStatus { ORDERSTATUS_UNSPECIFIED, ORDERSTATUS_CREATED, ORDERSTATUS_CONFIRMED, ORDERSTATUS_CONSUMED, ORDERSTATUS_CANCELED }

    public class SKU
    {
        public string Id = "";
        public string Name = "";
        public float Price;
        public string Loc_price = "";
    }

    public class Order
    {
        public string Id = "";
        public string Sku_id = "";
        public string Sku_name = "";
        public OrderStatus Status;
    }
}

namespace ChillyRoom.Services.Accounts.Sdk
{
    public class AccountSuccessResult
    {
        public string AccountId;
        public bool IsGuest;
    }

    public class AccountFailResult
    {
    }

    public static class SdkEvents
    {
        public static event Action<IResult<AccountSuccessResult, Failure<AccountFailResult>>> LoginResultAction;
        public static event Action<bool> LogoutAction;

        internal static void RaiseLogin(IResult<AccountSuccessResult, Failure<AccountFailResult>> result) => LoginResultAction?.Invoke(result);
    }

    public static class ChillyRoomSdkClient
    {
        public class ChillyRoomService
        {
            public AccountsService Accounts { get; private set; }
            public PaymentService Payment { get; private set; }

            public static Task<ChillyRoomService> Bootstrap(SystemLanguage language) => Task.FromResult(new ChillyRoomService());

            internal ChillyRoomService AddAccounts() { Accounts ??= new AccountsService(); return this; }
            internal ChillyRoomService AddPayment() { Payment ??= new PaymentService(); return this; }
        }
    }
}

namespace ChillyRoom.Services.Accounts.Features
{
    public static class IntegrationExtensions
    {
        public static Sdk.ChillyRoomSdkClient.ChillyRoomService AddAccountsIntegration(this Sdk.ChillyRoomSdkClient.ChillyRoomService sdk) => sdk.AddAccounts();
        public static Sdk.ChillyRoomSdkClient.ChillyRoomService AddPaymentIntegration(this Sdk.ChillyRoomSdkClient.ChillyRoomService sdk) => sdk.AddPayment();
    }
}

namespace ChillyRoom.Services.Accounts
{
    public class AccountsService
    {
        // The answer comes on the next frame, as a server's would.
        public Task Login()
        {
            var done = new TaskCompletionSource<bool>();
            Action answer = null;
            answer = () =>
            {
                Engine.FrameUpdate -= answer;
                var account = new Sdk.AccountSuccessResult { AccountId = "guest_" + SystemInfo.deviceUniqueIdentifier, IsGuest = true };
                Debug.Log("[ChillyRoom] guest login " + account.AccountId);
                Sdk.SdkEvents.RaiseLogin(Result<Sdk.AccountSuccessResult, Failure<Sdk.AccountFailResult>>.Ok(account));
                done.SetResult(true);
            };
            Engine.FrameUpdate += answer;
            return done.Task;
        }

        public void ShowUiView() => AccountSdkUIFacade.GetAccountSdkUIFacade().SetShown(true);
        public void HideUiView() => AccountSdkUIFacade.GetAccountSdkUIFacade().SetShown(false);
        public void ShowUIRightBottom() => AccountSdkUIFacade.GetAccountSdkUIFacade().CloudSaveInfoBtn.gameObject.SetActive(true);
        public void HideUIRightBottom() => AccountSdkUIFacade.GetAccountSdkUIFacade().CloudSaveInfoBtn.gameObject.SetActive(false);
    }
}

namespace ChillyRoom.Services.Accounts.Features.Payment
{
    public class OrderItem
    {
        public Order Order;
        public bool Received;
    }

    public class PaymentService
    {
        public const string FullGameSkuId = "full_game";

        public Task<Result<List<SKU>, string>> ListSku() =>
            Task.FromResult(Result<List<SKU>, string>.Ok(new List<SKU> { new SKU { Id = FullGameSkuId, Name = "full game" } }));

        public Task<Result<List<OrderItem>, string>> ListOrder() =>
            Task.FromResult(Result<List<OrderItem>, string>.Ok(new List<OrderItem>()));

        public Task<Result<Order, string>> Purchase(string skuId, int count) =>
            Task.FromResult(Result<Order, string>.Fail("payment unavailable: no payment service here"));

        public Task<Result<Order, string>> ConfirmOrder(Order order) =>
            Task.FromResult(Result<Order, string>.Fail("order unknown: no payment service here"));
    }
}

namespace ChillyRoom.Services.Accounts.Utils.UI
{
    // The account SDK's own canvas: a cloud-save info button the game wires.
    public class AccountSdkUIFacade
    {
        static AccountSdkUIFacade facade;
        static GameObject canvas;
        public UnityEngine.UI.Button CloudSaveInfoBtn { get; }

        AccountSdkUIFacade()
        {
            var go = new GameObject("CloudSaveInfoBtn");
            go.transform.SetParent(GetCloudSaveCanvas(), false);
            CloudSaveInfoBtn = go.AddComponent<UnityEngine.UI.Button>();
        }

        public static AccountSdkUIFacade GetAccountSdkUIFacade() => facade ??= new AccountSdkUIFacade();

        public static Transform GetCloudSaveCanvas()
        {
            if (canvas == null)
            {
                canvas = new GameObject("CloudSaveCanvas");
                UnityEngine.Object.DontDestroyOnLoad(canvas);
            }
            return canvas.transform;
        }

        internal void SetShown(bool shown) => GetCloudSaveCanvas().gameObject.SetActive(shown);
    }
}
