/*
 * Builds, on each login, a lookup of the purchasable premium items the server sent, keyed by
 * internal ID, along with a list of their distinct store (external) IDs. Initialize clears both
 * collections and refills them from every package in the LoginResponse, from the promo popups held
 * by the promo service, and from the two triggered non-purchase items. Items that come in grouped
 * packages have their Type overwritten with the InAppType of the package they came from.
 * Special-offer and promo-popup bundles are instead wrapped in new PremiumItem objects. After
 * that, GetPremiumItemByInternalId reads from the lookup until the next Initialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JellyTools.Extensions;
using PirateKings.Assets.Scripts.Framework.DataTypes.Store;
using PirateKings.Assets.Scripts.Web_Service.ServerObjects;
using PirateKings.Framework.DataTypes.Store;
using PirateKings.Framework.Services;

namespace PirateKings.Assets.Scripts.Framework.Services.Billing
{
    public class PremiumItemsHandler
    {
        /// <summary>
        /// Holds each non-empty external ID once, in the order it was first met while filling.
        /// </summary>
        public IList<string> ProductExternalIds { get; private set; }

        /// <summary>
        /// If two packages carry an item with the same internal ID, the first one added keeps the
        /// slot, so the call order in AddAllPremiumItems decides which item (and which Type) a
        /// lookup returns.
        /// </summary>
        private readonly IDictionary<string, PremiumItem> _premiumItemsByInternalId;
        private readonly IPromoService _promoService;

        public PremiumItemsHandler(IPromoService promoService)
        {
            ProductExternalIds = new List<string>();
            _premiumItemsByInternalId = new Dictionary<string, PremiumItem>();
            _promoService = promoService;
        }

        /// <summary>
        /// Clearing both collections first lets a repeat login rebuild them from scratch instead of
        /// keeping stale entries from an earlier response. Promo items come from the promo
        /// service's state at the time of this call.
        /// </summary>
        public void Initialize(LoginResponse loginResponse)
        {
            ProductExternalIds.Clear();
            _premiumItemsByInternalId.Clear();
            AddAllPremiumItems(loginResponse);
        }

        /// <summary>
        /// Returns null for a null or empty ID and for an ID that was not loaded, so callers must
        /// check before use.
        /// </summary>
        public PremiumItem GetPremiumItemByInternalId(string internalId)
        {
            bool doesPremiumItemExist = !internalId.IsNullOrEmpty() && _premiumItemsByInternalId.ContainsKey(internalId);
            PremiumItem premiumItem = doesPremiumItemExist ? _premiumItemsByInternalId[internalId] : null;
            return premiumItem;
        }

        private void AddAllPremiumItems(LoginResponse loginResponse)
        {
            // The cash packages and the cash upsale package all map to InAppType.Cash, and the
            // spin packages map to InAppType.Spins, so Type records the currency kind, not the
            // store screen the item came from.
            AddPremiumItems(loginResponse.CashStorePremiumPackage, InAppType.Cash);
            AddPremiumItems(loginResponse.SpinStorePremiumPackage, InAppType.Spins);
            AddPremiumItems(loginResponse.OutOfCashPremiumPackage, InAppType.Cash);
            AddPremiumItems(loginResponse.OutOfSpinsPremiumPackage, InAppType.Spins);
            AddPremiumItems(loginResponse.SlotTokensPremiumPackage, InAppType.SlotSpins);
            AddPremiumItems(loginResponse.PowerupsPremiumPackage, InAppType.Powerup);
            AddPremiumItems(loginResponse.CashUpsalePremiumPackage, InAppType.Cash);
            AddPremiumItems(loginResponse.SpinUpsalePremiumPackage, InAppType.Spins);
            AddSpecialOfferBundleItem(loginResponse.SpecialOfferPremiumPackage);
            AddPromoPopupBundleItem();
            AddTriggeredPremiumItem(loginResponse.StoreNonPurchaseItem);
            AddTriggeredPremiumItem(loginResponse.NativeNonPurchaseItem);
        }

        /// <summary>
        /// Does nothing without a promo service. Popups A and B are checked separately, so either
        /// can be missing while the other is still registered.
        /// </summary>
        private void AddPromoPopupBundleItem()
        {
            if (_promoService == null) return;
            if (_promoService.SourceDataPopupA != null)
                AddPromoPopupBundleItem(_promoService.SourceDataPopupA.PromoPopupBundleOffer);
            if (_promoService.SourceDataPopupB != null)
                AddPromoPopupBundleItem(_promoService.SourceDataPopupB.PromoPopupBundleOffer);
        }

        private void AddSpecialOfferBundleItem(
            SpecialOfferPremiumPackage specialOfferBundleData)
        {
            // Null or invalid data adds nothing. A valid bundle gets Amount 0 and the
            // SpecialOfferBundle type.
            if (specialOfferBundleData == null || !specialOfferBundleData.IsValid) return;

            PremiumItem premiumItem = new PremiumItem
            {
                Amount = 0,
                ExternalId = specialOfferBundleData.ExternalId,
                ID = specialOfferBundleData.PremiumItemID,
                Type = InAppType.SpecialOfferBundle,
                PriceTier = specialOfferBundleData.PriceTier
            };
            AddPremiumItem(premiumItem);
        }

        private void AddPromoPopupBundleItem(PromoPopupBundlePremiumPackage promoPopupBundlePackage)
        {
            // Mirrors the special offer path but tags the item as SpecialBundle.
            if (promoPopupBundlePackage == null || !promoPopupBundlePackage.IsValid) return;

            PremiumItem premiumItem = new PremiumItem
            {
                Amount = 0,
                ExternalId = promoPopupBundlePackage.ExternalId,
                ID = promoPopupBundlePackage.PremiumItemID,
                Type = InAppType.SpecialBundle,
                PriceTier = promoPopupBundlePackage.PriceTier
            };
            AddPremiumItem(premiumItem);
        }

        private void AddTriggeredPremiumItem(TriggeredSalePremiumItem salePremiumItem)
        {
            // The wrapper's Type is copied onto the inner item, which is then registered like any
            // other item.
            if (salePremiumItem == null || salePremiumItem.PremiumItem == null) return;
            salePremiumItem.PremiumItem.Type = salePremiumItem.Type;
            AddPremiumItem(salePremiumItem.PremiumItem);
        }

        private void AddPremiumItems(ClientPremiumPackage clientPremiumProduct, InAppType inAppType)
        {
            // A null package, or one with a null or empty item list, is skipped. Null entries
            // inside the list are skipped one by one.
            if (clientPremiumProduct == null || clientPremiumProduct.Items.IsNullOrEmpty()) return;
            foreach (PremiumItem premiumItem in clientPremiumProduct.Items)
            {
                if (premiumItem == null) continue;
                premiumItem.Type = inAppType;
                AddPremiumItem(premiumItem);
            }
        }

        private void AddPremiumItem(PremiumItem premiumItem)
        {
            // External and internal IDs are indexed separately: an item with an empty internal ID
            // still adds its external ID to the list but cannot be looked up. A repeated external
            // ID is kept only once.
            if (!premiumItem.ExternalId.IsNullOrEmpty() && !ProductExternalIds.Contains(premiumItem.ExternalId))
            {
                ProductExternalIds.Add(premiumItem.ExternalId);
            }
            if (!premiumItem.ID.IsNullOrEmpty() && !_premiumItemsByInternalId.ContainsKey(premiumItem.ID))
            {
                _premiumItemsByInternalId.Add(premiumItem.ID, premiumItem);
            }
        }
    }
}
