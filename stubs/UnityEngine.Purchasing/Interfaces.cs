// Stand-in for Unity IAP (UnityEngine.Purchasing) interfaces: listener, controller, extensions.
using System;

namespace UnityEngine.Purchasing
{
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs purchaseEvent);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        /// <summary>
        /// Unity's IStoreController also has ConfirmPendingPurchase, which this stub lacks, so a
        /// Pending result cannot be confirmed later.
        /// </summary>
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IGooglePlayStoreExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IPurchasingModule { }
}
