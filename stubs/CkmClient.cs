// Stand-in for the game server's client. The server is not here: every receipt is answered with
// ValidationResponseCode, which refuses it (TransactionIsNotValid) unless a test sets it.
using PirateKings.Assets.Scripts.Framework.Services.Billing.PurchaseVerifier;
using PirateKings.Assets.Scripts.Web_Service.ServerObjects.Types;

namespace PirateKings.Assets.Scripts.Web_Service
{
    public class CkmClient
    {
        public CkmClient()
        {
            ValidationResponseCode = TransactionResponseCodeType.TransactionIsNotValid;
        }

        public TransactionResponseCodeType ValidationResponseCode { get; set; }

        public void ValidateStorePurchase(ValidateStorePurcahseRequest request)
        {
            if (request.Callback == null)
            {
                return;
            }
            InAppPurchaseResponse response = new InAppPurchaseResponse();
            response.IsValid = true;
            response.ResponseCode = ValidationResponseCode;
            request.Callback(response);
        }
    }
}
