using PirateKings.Assets.Scripts.Web_Service.ServerObjects;

namespace PirateKings.Framework.DataTypes.Store
{
    public enum InAppType
    {
        Cash,
        Spins,
        SlotSpins,
        Powerup,
        SpecialOfferBundle,
        SpecialBundle
    }

    /// <summary>
    /// An item offered by a triggered sale; the sale's type replaces the item's own.
    /// </summary>
    public class TriggeredSalePremiumItem
    {
        public PremiumItem PremiumItem { get; set; }
        public InAppType Type { get; set; }
    }
}
