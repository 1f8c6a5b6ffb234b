using PirateKings.Assets.Scripts.Framework.DataTypes.Store;

namespace PirateKings.Framework.Services
{
    public interface IPromoService
    {
        PromoPopupSourceData SourceDataPopupA { get; }
        PromoPopupSourceData SourceDataPopupB { get; }
    }

    /// <summary>
    /// Holds the data of the two promo popups currently offered.
    /// </summary>
    public class PromoService : IPromoService
    {
        public PromoPopupSourceData SourceDataPopupA { get; set; }
        public PromoPopupSourceData SourceDataPopupB { get; set; }
    }
}
