using System.Collections.Generic;
using PirateKings.Assets.Scripts.Web_Service.ServerObjects.Types;
using PirateKings.Framework.DataTypes.Store;

namespace PirateKings.Assets.Scripts.Web_Service.ServerObjects
{
    /// <summary>
    /// One item the store sells, as the server sends it: its internal and store ids, what it gives
    /// and its price tier.
    /// </summary>
    public class PremiumItem
    {
        public string ID { get; set; }
        public string ExternalId { get; set; }
        public long Amount { get; set; }
        public InAppType Type { get; set; }
        public int PriceTier { get; set; }
        public TriggeredPremiumStoreSaleType SaleType { get; set; }
    }

    public class ClientPremiumPackage
    {
        public List<PremiumItem> Items { get; set; }
    }
}
