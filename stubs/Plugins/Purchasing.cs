// Stand-in for Unity IAP: an IAPButton buys its product through a store stand-in that answers
// unpaid; only a test's own call to Store.AnswerPaid makes it answer paid.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public class Product
    {
        public Product(string productId, string transactionID)
        {
            this.productId = productId;
            this.transactionID = transactionID;
        }
        public string productId { get; private set; }
        public string transactionID { get; private set; }
    }

    public static class Store
    {
        internal static bool paid;

        /// <summary>For a test: the store answers paid from now on, or unpaid again.</summary>
        public static void AnswerPaid(bool answerPaid) { paid = answerPaid; }
    }

    public class IAPButton : MonoBehaviour
    {
        public class OnPurchaseCompletedEvent : UnityEvent<Product> { }
        public class OnPurchaseFailedEvent : UnityEvent<Product> { }

        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        void Start()
        {
            GetComponent<Button>().onClick.AddListener(PurchaseProduct);
        }

        void PurchaseProduct()
        {
            if (Store.paid)
            {
                Debug.Log("Purchase " + productId + ": paid");
                onPurchaseComplete.Invoke(new Product(productId, Guid.NewGuid().ToString("N")));
            }
            else
            {
                Debug.Log("Purchase " + productId + ": unpaid");
                onPurchaseFailed.Invoke(new Product(productId, null));
            }
        }
    }
}

namespace UnityEngine.Purchasing.Security { }
