/*
 * Caches the products the store platform reports (ID, price, currency code), keyed by product ID,
 * and answers lookups from that cache. The cache is empty until Initialize subscribes to the
 * billing manager and a ProductListUpdatedEvent arrives. Each later event replaces the whole
 * cache, and a failed update leaves it empty. Lookups for unknown or empty IDs return null, false,
 * the text "Error", or "USD", depending on the method.
 */
using System.Collections.Generic;
using JellyTools.Billing;
using JellyTools.Billing.BillingEventArgs;
using JellyTools.Billing.Interfaces;
using JellyTools.Billing.ProductObject;
using JellyTools.Extensions;

namespace PirateKings.Assets.Scripts.Framework.Services.Billing
{
    public class ShopProductsHandler
    {
        private const string GET_FORMATTED_PRICE_ERROR_STRING = "Error";
        private const string CURRENCY_CODE = "USD";
        private readonly IDictionary<string, ShopProduct> _storeApprovedProducts;
        private IBillingManager _billingManager;

        public ShopProductsHandler()
        {
            _storeApprovedProducts = new Dictionary<string, ShopProduct>();
        }

        /// <summary>
        /// Removing the handler before adding it keeps a single subscription when Initialize is
        /// called again with the same manager. The cache is cleared right away, before the next
        /// product list arrives.
        /// </summary>
        public void Initialize(IBillingManager billingManager)
        {
            _storeApprovedProducts.Clear();
            _billingManager = billingManager;
            _billingManager.ProductListUpdatedEvent -= OnProductListUpdated;
            _billingManager.ProductListUpdatedEvent += OnProductListUpdated;
        }

        public ShopProduct GetShopProductByExternalId(string externalId)
        {
            if (!externalId.IsNullOrEmpty() && _storeApprovedProducts.ContainsKey(externalId))
            {
                return _storeApprovedProducts[externalId];
            }
            return null;
        }

        /// <summary>
        /// Parses the store price as a float and formats it with two decimals and group separators,
        /// so "1234.5" becomes "1,234.50" under an English culture. A missing product or an
        /// unparsable price returns "Error".
        /// </summary>
        public string GetFormattedPriceForProduct(string externalId)
        {
            bool exists = !externalId.IsNullOrEmpty() &&
                _storeApprovedProducts.ContainsKey(externalId);
            if (!exists)
            {
                return GET_FORMATTED_PRICE_ERROR_STRING;
            }
            string shopPrice = _storeApprovedProducts[externalId].Price;
            float result;
            if (float.TryParse(shopPrice, out result))
            {
                return result.ToString("n2");
            }
            return GET_FORMATTED_PRICE_ERROR_STRING;
        }

        /// <summary>
        /// Unknown products fall back to "USD" rather than null.
        /// </summary>
        public string GetCurrencyCodeForProduct(string externalId)
        {
            bool exists = !externalId.IsNullOrEmpty() &&
                _storeApprovedProducts.ContainsKey(externalId);
            if (!exists)
            {
                return CURRENCY_CODE;
            }
            return _storeApprovedProducts[externalId].CurrencyCode;
        }

        public bool DoesShopProductExist(string externalId)
        {
            bool exists = !externalId.IsNullOrEmpty() &&
                          _storeApprovedProducts.ContainsKey(externalId);
            return exists;
        }

        /// <summary>
        /// A failed update clears the cache, so every lookup misses until a successful update
        /// arrives.
        /// </summary>
        private void OnProductListUpdated(ProductListUpdatedEventArgs productListUpdatedEventArgs)
        {
            if (productListUpdatedEventArgs.IsUpdatedSuccessfully)
            {
                IList<ShopProduct> storeProducts = StoreProductDetailsListToShopProductsList(productListUpdatedEventArgs.StoreProductDetailList);
                RefreshStoreApprovedProducts(storeProducts);
            }
            else
            {
                RefreshStoreApprovedProducts(new List<ShopProduct>());
            }
        }

        private IList<ShopProduct> StoreProductDetailsListToShopProductsList(IList<StoreProductDetails> products)
        {
            List<ShopProduct> shopProducts = new List<ShopProduct>();
            // A null detail list gives an empty product list.
            if (products != null)
            {
                foreach (var product in products)
                {
                    shopProducts.Add(new ShopProduct(product.ProductId, product.Price, product.PriceCurrencyCode));
                }
            }
            return shopProducts;
        }

        /// <summary>
        /// IDs must be unique within one list, because Dictionary.Add throws on a repeated key.
        /// </summary>
        private void RefreshStoreApprovedProducts(IList<ShopProduct> packages)
        {
            _storeApprovedProducts.Clear();

            foreach (ShopProduct package in packages)
            {
                _storeApprovedProducts.Add(package.ID, package);
            }
        }
    }
}
