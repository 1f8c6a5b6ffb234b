/*
 * Creates purchase verifiers: both methods return a new, unconfigured BasePurchaseVerifier, so
 * each call gives a separate instance.
 */
namespace PirateKings.Assets.Scripts.Framework.Services.Billing.PurchaseVerifier
{
    public class PirateKingsPurchaseVerifierFactory
    {
        public PirateKingsPurchaseVerifierFactory()
        {
        }

        public BasePurchaseVerifier CreatePirateKingsVerifier()
        {
            return CreateMobilePurchaseVerifier();
        }

        private BasePurchaseVerifier CreateMobilePurchaseVerifier()
        {
            return new BasePurchaseVerifier();
        }
    }
}
