/*
 * Result codes and sale kinds the server sends, and the answer it returns for a purchase
 * validation, with its validity, result code and error code.
 */
namespace PirateKings.Assets.Scripts.Web_Service.ServerObjects.Types
{
    public enum TransactionResponseCodeType
    {
        OK,
        ReceiptAlreadyUsed,
        UnknownTransaction,
        TransactionIsNotValid,
        Error
    }

    public enum TriggeredPremiumStoreSaleType
    {
        None,
        StoreNonPurchase,
        NativeNonPurchase
    }

    /// <summary>
    /// The server's answer to a purchase validation.
    /// </summary>
    public class InAppPurchaseResponse
    {
        public bool IsValid { get; set; }
        public TransactionResponseCodeType ResponseCode { get; set; }
        public int ErrorCode { get; set; }
    }
}
