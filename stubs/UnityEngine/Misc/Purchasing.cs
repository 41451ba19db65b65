// Stand-in for the engine's in-app purchasing: the store answers unpaid (onPurchaseFailed) unless a test sets TestPaid.
using System;
using System.Text.Json;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason { PaymentDeclined }

    public class ProductDefinition
    {
        public string id, storeSpecificId;
    }

    public class ProductMetadata
    {
        public decimal localizedPrice;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata = new ProductMetadata();
        public string receipt, transactionID;
    }

    public interface IStoreController
    {
        void ConfirmPendingPurchase(Product product);
    }

    public class CodelessIAPStoreListener : IStoreController
    {
        // Only tests set this: purchases then complete.
        public static bool TestPaid;

        private static CodelessIAPStoreListener instance;
        public static CodelessIAPStoreListener Instance => instance ??= new CodelessIAPStoreListener();
        public IStoreController StoreController => this;

        /// <summary>
        /// This only logs, whereas the real store controller tells the store that the purchase has
        /// been handled.
        /// </summary>
        public void ConfirmPendingPurchase(Product product) => Debug.Log("Purchase confirmed: " + product.definition.id);

        internal void InitiatePurchase(IAPButton button)
        {
            Product product = new Product { definition = new ProductDefinition { id = button.productId, storeSpecificId = button.productId } };
            if (!TestPaid)
            {
                Debug.Log("Purchase failed (unpaid): " + button.productId);
                button.onPurchaseFailed.Invoke(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            product.transactionID = Guid.NewGuid().ToString("N");
            // The receipt copies the layout of a Google Play receipt with an empty signature, and
            // the transaction id is a fresh GUID, so it holds no proof from any store.
            string payload = JsonSerializer.Serialize(new { json = JsonSerializer.Serialize(new { productId = button.productId, orderId = product.transactionID }), signature = "" });
            product.receipt = JsonSerializer.Serialize(new { Store = "GooglePlay", TransactionID = product.transactionID, Payload = payload });
            Debug.Log("Purchase completed: " + button.productId);
            button.onPurchaseComplete.Invoke(product);
        }
    }

    public class IAPButton : MonoBehaviour
    {
        [Serializable] public class OnPurchaseCompletedEvent : UnityEvent<Product> { }
        [Serializable] public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason> { }

        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        void Start()
        {
            Button button = GetComponent<Button>();
            if (button == null) return;
            button.onClick.RemoveListener(Purchase);
            button.onClick.AddListener(Purchase);
        }

        public void Purchase() => CodelessIAPStoreListener.Instance.InitiatePurchase(this);
    }
}
