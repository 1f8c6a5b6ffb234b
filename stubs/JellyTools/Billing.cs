// Stand-in for the JellyTools billing library, which no registry serves: its data types, the
// verifier interface, and a billing manager in place of the app store's billing. It sells
// nothing; it only passes on the product list that the store answers.
using System;
using System.Collections.Generic;
using JellyTools.Billing.BillingEventArgs;
using JellyTools.Billing.Interfaces;
using JellyTools.Billing.Misc;
using JellyTools.Billing.ProductObject;
using JellyTools.Billing.Verification;

namespace JellyTools.Billing.ProductObject
{
    public class TransactionProduct
    {
        public string ProductId { get; set; }
        public string ExtraInfo { get; set; }
        public string ReceiptData { get; set; }
        public string ReceiptSignature { get; set; }
    }

    public class StoreProductDetails
    {
        public string ProductId { get; set; }
        public string Price { get; set; }
        public string PriceCurrencyCode { get; set; }
    }
}

namespace JellyTools.Billing.Misc
{
    public enum PurchaseProgressStateType
    {
        VerificationSuccess,
        VerificationFailed,
        VerificationError
    }
}

namespace JellyTools.Billing.Verification
{
    public class VerificationResult
    {
        public VerificationResult(TransactionProduct transactionProduct, PurchaseProgressStateType verificationState, string message)
        {
            TransactionProduct = transactionProduct;
            VerificationState = verificationState;
            Message = message;
        }

        public TransactionProduct TransactionProduct { get; private set; }
        public PurchaseProgressStateType VerificationState { get; private set; }
        public string Message { get; private set; }
    }
}

namespace JellyTools.Billing.Verification.Interfaces
{
    public interface IVerifier
    {
        void Verify(TransactionProduct transactionProduct, Action<VerificationResult> verificationCallback);
        void VerifyMultiple(List<TransactionProduct> transactionProduct, Action<List<VerificationResult>> verificationCallback);
    }
}

namespace JellyTools.Billing.BillingEventArgs
{
    public class ProductListUpdatedEventArgs
    {
        public bool IsUpdatedSuccessfully { get; set; }
        public IList<StoreProductDetails> StoreProductDetailList { get; set; }
    }
}

namespace JellyTools.Billing.Interfaces
{
    public interface IBillingManager
    {
        event Action<ProductListUpdatedEventArgs> ProductListUpdatedEvent;
    }
}

namespace JellyTools.Billing
{
    public class BillingManager : IBillingManager
    {
        public event Action<ProductListUpdatedEventArgs> ProductListUpdatedEvent;

        /// <summary>
        /// Called by the host's part with the store's answer to a product-list request.
        /// </summary>
        public void OnStoreProductListAnswered(bool isUpdatedSuccessfully, IList<StoreProductDetails> storeProductDetailList)
        {
            ProductListUpdatedEventArgs eventArgs = new ProductListUpdatedEventArgs();
            eventArgs.IsUpdatedSuccessfully = isUpdatedSuccessfully;
            eventArgs.StoreProductDetailList = storeProductDetailList;
            if (ProductListUpdatedEvent != null)
            {
                ProductListUpdatedEvent(eventArgs);
            }
        }
    }
}
