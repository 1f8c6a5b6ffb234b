/*
 * Verifies store purchases by asking the game server to validate each receipt, and turns every
 * outcome into a VerificationResult passed to a callback. Both Verify and VerifyMultiple call
 * InternalVerify. InternalVerify fills in the transaction ID kept in ExtraInfo, then
 * AskServerForValidation maps that ID to a premium item and sends a ValidateStorePurcahseRequest
 * whose callback resolves the promise. Server rejections, a null response and a missing item are
 * all reported by resolving the promise with a failure state, not by rejecting it. So the Catch
 * handlers only run on exceptions, and turn them into VerificationError results. After a
 * successful validation, the purchase's price tier is reported to user tracking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JellyTools;
using JellyTools.Billing;
using JellyTools.Billing.Misc;
using JellyTools.Billing.ProductObject;
using JellyTools.Billing.Verification;
using JellyTools.Billing.Verification.Interfaces;
using JellyTools.Extensions;
using PirateKings.Assets.Scripts.Debug.CrashlyticsCustomLogs;
using PirateKings.Assets.Scripts.Web_Service.ServerObjects;
using PirateKings.Assets.Scripts.Web_Service.ServerObjects.Types;
using RSG;

namespace PirateKings.Assets.Scripts.Framework.Services.Billing.PurchaseVerifier
{
    public class BasePurchaseVerifier : IVerifier
    {
        public BasePurchaseVerifier()
        {
        }

        /// <summary>
        /// The callback gets exactly one result: success or failure via Then, or a
        /// VerificationError built in OnVerifyException if the promise chain throws.
        /// </summary>
        public void Verify(TransactionProduct transactionProduct, Action<VerificationResult> verificationCallback)
        {
            InternalVerify(transactionProduct)
                .Then(
                    result =>
                    {
                        Debugger.Log(String.Format("<BILLING> Purchase verification complete, State: {0} <BILLING>", result.VerificationState));
                        verificationCallback.SafeInvoke(result);
                    })
                .Catch(exception => OnVerifyException(transactionProduct, verificationCallback, exception));
        }

        /// <summary>
        /// Each product gets its own server request. Promise.All hands the results on only once
        /// every promise has resolved, in the order of the input list.
        /// </summary>
        public void VerifyMultiple(List<TransactionProduct> transactionProduct, Action<List<VerificationResult>> verificationCallback)
        {
            Debugger.Log(String.Format("<BILLING>Started Multiple verification for {0} products <BILLING>", transactionProduct.Count));
            IPromise<VerificationResult>[] promises = transactionProduct.Select<TransactionProduct, IPromise<VerificationResult>>(InternalVerify).ToArray();
            Promise<VerificationResult>.All(promises)
                .Then(results =>
                {
                    verificationCallback.SafeInvoke(results.ToList());
                })
                .Catch(exception => OnVerifyMulipleException(transactionProduct, verificationCallback, exception));
        }

        /// <summary>
        /// Turns an exception into a VerificationError result so the caller still gets its
        /// callback. The exception text goes to the debug log, and the transaction ID goes to the
        /// trace log and the crash log.
        /// </summary>
        private static void OnVerifyException(TransactionProduct transactionProduct, Action<VerificationResult> verificationCallback, Exception exception)
        {
            string message = string.Format("<BILLING> Promise Exception, TransactionId: {0} <BILLING>", transactionProduct.ExtraInfo);
            verificationCallback.SafeInvoke(new VerificationResult(transactionProduct, PurchaseProgressStateType.VerificationError, message));
            JellyServiceLocator.TraceLogManager.WriteEntry(message, "Main");
            Debugger.Log(exception.Message, Debugger.LogLevelType.Error);
            CrashlyticsCustomLogsManager.LogBillingError("VerifyException", message);
        }

        private static void OnVerifyMulipleException(List<TransactionProduct> transactionProduct, Action<List<VerificationResult>> verificationCallback, Exception exception)
        {
            string message = string.Format("<BILLING> Multiple verification error, exception message: {0} <BILLING>", exception.Message);
            JellyServiceLocator.TraceLogManager.WriteEntry(message, "Main");
            Debugger.Log(message, Debugger.LogLevelType.Error);
            CrashlyticsCustomLogsManager.LogBillingError("VerifyMulipleException", message);
            // Builds one error result per input product, in input order, so the list lines up with
            // the one the caller passed in.
            List<VerificationResult> verificationResultList = new List<VerificationResult>();
            foreach (TransactionProduct product in transactionProduct)
            {
                string failedMessage = string.Format("<BILLING> Promise Exception, TransactionId: {0} <BILLING>", product.ExtraInfo);
                verificationResultList.Add(new VerificationResult(product, PurchaseProgressStateType.VerificationError, failedMessage));
            }
            verificationCallback.SafeInvoke(verificationResultList);
        }

        /// <summary>
        /// ExtraInfo carries the transaction ID. When it is empty, it is looked up from the shop by
        /// product ID and written back onto the product. If that lookup also fails, the problem is
        /// logged and validation still goes ahead with the empty ID.
        /// </summary>
        private IPromise<VerificationResult> InternalVerify(TransactionProduct transactionProduct)
        {
            Promise<VerificationResult> purchaseVerificationPromise = new Promise<VerificationResult>();
            bool noInfraTransactionId = string.IsNullOrEmpty(transactionProduct.ExtraInfo);
            if (noInfraTransactionId)
            {
                transactionProduct.ExtraInfo =
                    JellyServiceLocator.PirateKingsShop.GetTransactionIdByInternalId(transactionProduct.ProductId);
                bool stillNoTransactionId = string.IsNullOrEmpty(transactionProduct.ExtraInfo);
                if (stillNoTransactionId)
                {
                    HandleNoInfraTransactionId(transactionProduct);
                }
            }
            AskServerForValidation(transactionProduct, purchaseVerificationPromise);
            return purchaseVerificationPromise;
        }

        /// <summary>
        /// Resolves the promise in every path: at once with VerificationError when no premium item
        /// maps to the transaction ID, or later from the server response callback. The request
        /// sends the store product ID as the external ID and the premium item's ID as the internal
        /// ID.
        /// </summary>
        private void AskServerForValidation(TransactionProduct transactionProduct, Promise<VerificationResult> wasVerifiedPromise)
        {
            string internalId = JellyServiceLocator.PirateKingsShop.GetInternalIdByTransactionId(transactionProduct.ExtraInfo);
            PremiumItem premiumItem = JellyServiceLocator.PirateKingsShop.GetPremiumItemByInternalId(internalId);
            if (premiumItem == null)
            {
                OnPremiumItemNotFound(wasVerifiedPromise, transactionProduct);
                return;
            }
            TriggeredPremiumStoreSaleType premiumStoreSaleType = premiumItem.SaleType;
            ValidateStorePurcahseRequest validateStorePurchaseRequest =
                new ValidateStorePurcahseRequest(transactionProduct.ProductId, premiumItem.ID,
                    transactionProduct.ReceiptData, transactionProduct.ReceiptSignature, premiumStoreSaleType,
                    transactionProduct.ExtraInfo,
                    response => { OnServerPurchaseValidationResponse(transactionProduct, response, wasVerifiedPromise); });
            JellyServiceLocator.CkmClient.ValidateStorePurchase(validateStorePurchaseRequest);
        }

        /// <summary>
        /// The purchase is reported to tracking only after a response passes IsResponseValid. Every
        /// failure path has already resolved the promise inside IsResponseValid.
        /// </summary>
        private void OnServerPurchaseValidationResponse(
            TransactionProduct transactionProduct,
            InAppPurchaseResponse response,
            Promise<VerificationResult> purchaseVerificationPromise)
        {
            bool isResponseValid = IsResponseValid(response, purchaseVerificationPromise, transactionProduct);
            if (!isResponseValid)
            {
                return;
            }
            purchaseVerificationPromise.Resolve(new VerificationResult(transactionProduct, PurchaseProgressStateType.VerificationSuccess, string.Empty));
            ReportInAppPurchase(transactionProduct.ExtraInfo);
        }

        /// <summary>
        /// A null response gives VerificationError. A valid response with OK or ReceiptAlreadyUsed
        /// passes. UnknownTransaction, TransactionIsNotValid and Error give VerificationFailed and
        /// log the response code. An invalid response, or any other response code, falls through to
        /// OnResponseNotValid and logs the ErrorCode instead.
        /// </summary>
        private bool IsResponseValid(InAppPurchaseResponse response, Promise<VerificationResult> purchaseVerificationPromise, TransactionProduct transactionProduct)
        {
            if (response == null)
            {
                OnResponseNull(purchaseVerificationPromise, transactionProduct);
                return false;
            }
            if (response.IsValid)
            {
                switch (response.ResponseCode)
                {
                    case TransactionResponseCodeType.OK:
                    case TransactionResponseCodeType.ReceiptAlreadyUsed:
                        {
                            // mark as verified and finish transaction in billing manager
                            return true;
                        }
                    case TransactionResponseCodeType.UnknownTransaction:
                    case TransactionResponseCodeType.TransactionIsNotValid:
                    case TransactionResponseCodeType.Error:
                        {
                            OnResponseCodeNotValid(response, purchaseVerificationPromise, transactionProduct);
                            return false;
                        }
                }
            }
            OnResponseNotValid(response, purchaseVerificationPromise, transactionProduct);
            return false;
        }

        private static void OnResponseCodeNotValid(InAppPurchaseResponse response, Promise<VerificationResult> purchaseVerificationPromise, TransactionProduct transactionProduct)
        {
            string message = string.Format("<BILLING> Purchase validation Not Valid, TransactionId: {0}, TransactionCode: {1} <BILLING>", transactionProduct.ExtraInfo, response.ResponseCode);
            OnVerificationProblem(transactionProduct, PurchaseProgressStateType.VerificationFailed, message, purchaseVerificationPromise);
        }

        private static void OnResponseNotValid(InAppPurchaseResponse response, Promise<VerificationResult> purchaseVerificationPromise, TransactionProduct transactionProduct)
        {
            string message = string.Format("<BILLING> Purchase validation Not Valid, TransactionId: {0}, ErrorCode: {1} <BILLING>", transactionProduct.ExtraInfo, response.ErrorCode);
            OnVerificationProblem(transactionProduct, PurchaseProgressStateType.VerificationFailed, message, purchaseVerificationPromise);
        }

        private static void OnResponseNull(Promise<VerificationResult> purchaseVerificationPromise, TransactionProduct transactionProduct)
        {
            string message = string.Format("<BILLING> Purchase validation response Null, TransactionId: {0} <BILLING>", transactionProduct.ExtraInfo);
            OnVerificationProblem(transactionProduct, PurchaseProgressStateType.VerificationError, message, purchaseVerificationPromise);
        }

        private static void OnPremiumItemNotFound(Promise<VerificationResult> purchaseVerificationPromise, TransactionProduct transactionProduct)
        {
            string message = string.Format("<BILLING> Premium Item could not be found: {0} <BILLING>", transactionProduct.ExtraInfo);
            OnVerificationProblem(transactionProduct, PurchaseProgressStateType.VerificationError, message, purchaseVerificationPromise);
        }

        private static void HandleNoInfraTransactionId(TransactionProduct transactionProduct)
        {
            string errorMessage = string.Format("<BILLING> InfraTransactionID is null or empty, Unable to ProcessTransaction, ProductId: {0} <BILLING>", transactionProduct.ProductId);
            CrashlyticsCustomLogsManager.LogBillingVerificationError(PurchaseProgressStateType.VerificationError.ToString(), errorMessage);
            Debugger.Log(errorMessage, Debugger.LogLevelType.Error);
            JellyServiceLocator.TraceLogManager.WriteEntry(errorMessage, "Main");
        }

        /// <summary>
        /// VerificationError and VerificationFailed go to different crash log entries, and any
        /// other state gets none. The promise is then resolved, not rejected, so the failure
        /// reaches the caller through the normal Then path.
        /// </summary>
        private static void OnVerificationProblem(TransactionProduct transactionProduct, PurchaseProgressStateType type, string errorMessage, Promise<VerificationResult> purchaseVerificationPromise)
        {
            switch (type)
            {
                case PurchaseProgressStateType.VerificationError:
                    {
                        CrashlyticsCustomLogsManager.LogBillingVerificationError(type.ToString(), errorMessage);
                        break;
                    }
                case PurchaseProgressStateType.VerificationFailed:
                    {
                        CrashlyticsCustomLogsManager.LogBillingVerificationFailed(type.ToString(), errorMessage);
                        break;
                    }
            }
            purchaseVerificationPromise.Resolve(new VerificationResult(transactionProduct, type, errorMessage));
            Debugger.Log(errorMessage, Debugger.LogLevelType.Error);
            JellyServiceLocator.TraceLogManager.WriteEntry(errorMessage, "Main");
        }

        /// <summary>
        /// Looks the premium item up again from the transaction ID. A price tier of 3, for example,
        /// is reported as the string "3". A tier of 0 or below is only logged as an error and
        /// nothing is reported.
        /// </summary>
        private static void ReportInAppPurchase(string transactionId)
        {
            string internalId = JellyServiceLocator.PirateKingsShop.GetInternalIdByTransactionId(transactionId);
            PremiumItem premiumItem = JellyServiceLocator.PirateKingsShop.GetPremiumItemByInternalId(internalId);
            int priceTier = premiumItem.PriceTier;
            if (priceTier > 0)
            {
                UserTrackingManager userTrackingManager = JellyServiceLocator.UserTrackingManager;
                userTrackingManager.ReportInAppPurchase(priceTier.ToString());
                Debugger.Log(String.Format("<BILLING> ReportInAppPurchase - price tier: {0} <BILLING>", priceTier));
            }
            else
            {
                Debugger.Log("<BILLING> price tier is 0 or less <BILLING>", Debugger.LogLevelType.Error);
            }
        }
    }
}
