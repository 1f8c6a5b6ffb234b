namespace PirateKings.Assets.Scripts.Framework.Services.Billing
{
    /// <summary>
    /// A product the store has approved, with its price as the store gives it.
    /// </summary>
    public class ShopProduct
    {
        public ShopProduct(string id, string price, string currencyCode)
        {
            ID = id;
            Price = price;
            CurrencyCode = currencyCode;
        }

        public string ID { get; private set; }
        public string Price { get; private set; }
        public string CurrencyCode { get; private set; }
    }
}
