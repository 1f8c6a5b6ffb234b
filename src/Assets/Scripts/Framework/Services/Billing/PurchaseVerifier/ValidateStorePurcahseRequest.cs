/*
 * Carries everything needed to validate one store purchase: the store and premium item IDs, the
 * receipt and its signature, the sale type, the transaction ID, and the callback that receives the
 * server's InAppPurchaseResponse. All values are set once in the constructor because the setters
 * are private.
 */
using System;
using PirateKings.Assets.Scripts.Web_Service.ServerObjects.Types;

namespace PirateKings.Assets.Scripts.Framework.Services.Billing.PurchaseVerifier
{
    public class ValidateStorePurcahseRequest
    {
        public string ExternalId { get; private set; }
        public string InternalId { get; private set; }
        public string Reciept { get; private set; }
        public string Signature { get; private set; }
        public TriggeredPremiumStoreSaleType SaleType { get; private set; }
        public string TransactionId { get; private set; }
        public Action<InAppPurchaseResponse> Callback { get; private set; }

        /// <summary>
        /// The callback is optional and stays null when left out.
        /// </summary>
        public ValidateStorePurcahseRequest(string externalId, string internalId, string receipt, string signature, TriggeredPremiumStoreSaleType saleType, string transactionId, Action<InAppPurchaseResponse> callback = null )
        {
            ExternalId = externalId;
            InternalId = internalId;
            Reciept = receipt;
            Signature = signature;
            SaleType = saleType;
            TransactionId = transactionId;
            Callback = callback;
        }
    }
}
