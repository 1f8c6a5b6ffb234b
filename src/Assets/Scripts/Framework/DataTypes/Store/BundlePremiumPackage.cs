namespace PirateKings.Assets.Scripts.Framework.DataTypes.Store
{
    /// <summary>
    /// A bundle sold as one premium item; an invalid one is not offered.
    /// </summary>
    public abstract class BundlePremiumPackage
    {
        public bool IsValid { get; set; }
        public string ExternalId { get; set; }
        public string PremiumItemID { get; set; }
        public int PriceTier { get; set; }
    }

    public class SpecialOfferPremiumPackage : BundlePremiumPackage
    {
    }

    public class PromoPopupBundlePremiumPackage : BundlePremiumPackage
    {
    }

    public class PromoPopupSourceData
    {
        public PromoPopupBundlePremiumPackage PromoPopupBundleOffer { get; set; }
    }
}
