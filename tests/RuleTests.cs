/*
 * Checks the edge rules behind the jobs in JobTests. It covers how premium items treat duplicates,
 * invalid offers and empty ids, and how store prices format or fall back. It also covers how
 * verification maps each server answer and a throwing callback, how raycast groups combine, and in
 * which order the bonus round sets data and signals. Finally, it checks when animation promises
 * resolve and how often a claim click counts. Each test starts from DemoScene.Load and reuses
 * JobTests' helpers, so the purchase cases share the cash item with transaction tx-1.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Example;
using JellyTools;
using JellyTools.Billing.Misc;
using JellyTools.Billing.ProductObject;
using JellyTools.Billing.Verification;
using PirateKings;
using PirateKings.Assets.Scripts.Framework.DataTypes.Store;
using PirateKings.Assets.Scripts.Framework.Services;
using PirateKings.Assets.Scripts.Framework.Services.Billing;
using PirateKings.Assets.Scripts.Web_Service.ServerObjects;
using PirateKings.Assets.Scripts.Web_Service.ServerObjects.Types;
using PirateKings.Framework.DataTypes.MiniGames;
using PirateKings.Framework.DataTypes.MiniGames.PickUntilFail;
using PirateKings.Framework.DataTypes.Store;
using RSG;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The rules, branches and error paths that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void PremiumItemsKeepTheFirstOfADuplicateAndSkipWhatIsNotOffered()
        {
            GameBootstrap game = DemoScene.Load().Bootstrap;
            PremiumItem saleItem = Program.Item("sale", "ext_sale", 100, 1);
            game.PromoService.SourceDataPopupA = new PromoPopupSourceData
            {
                PromoPopupBundleOffer = new PromoPopupBundlePremiumPackage { IsValid = false, ExternalId = "ext_promo", PremiumItemID = "promo" }
            };
            // The second Initialize discards the first: "old" is gone afterwards, so each call
            // rebuilds the item list rather than adding to it.
            game.PremiumItemsHandler.Initialize(new LoginResponse { CashStorePremiumPackage = Program.Package(Program.Item("old", "ext_old", 1, 1)) });
            game.PremiumItemsHandler.Initialize(new LoginResponse
            {
                CashStorePremiumPackage = Program.Package(Program.Item("cash", "ext_cash", 100, 1), Program.Item("", "ext_no_id", 1, 1), Program.Item("no_ext", null, 1, 1)),
                OutOfCashPremiumPackage = Program.Package(Program.Item("cash", "ext_cash", 999, 9)),
                SpecialOfferPremiumPackage = new SpecialOfferPremiumPackage { IsValid = false, ExternalId = "ext_offer", PremiumItemID = "offer" },
                NativeNonPurchaseItem = new TriggeredSalePremiumItem { PremiumItem = saleItem, Type = InAppType.Powerup }
            });

            Assert.Equal(new[] { "ext_cash", "ext_no_id", "ext_sale" }, game.PremiumItemsHandler.ProductExternalIds);
            Assert.Equal(100, game.PremiumItemsHandler.GetPremiumItemByInternalId("cash").Amount);
            Assert.NotNull(game.PremiumItemsHandler.GetPremiumItemByInternalId("no_ext"));
            Assert.Equal(InAppType.Powerup, saleItem.Type);
            Assert.Null(game.PremiumItemsHandler.GetPremiumItemByInternalId("old"));
            Assert.Null(game.PremiumItemsHandler.GetPremiumItemByInternalId("offer"));
            Assert.Null(game.PremiumItemsHandler.GetPremiumItemByInternalId(null));

            // A handler built with a null promo service still initializes from the login packages
            // alone.
            PremiumItemsHandler withoutPromoService = new PremiumItemsHandler(null);
            withoutPromoService.Initialize(new LoginResponse { SpinStorePremiumPackage = Program.Package(Program.Item("spins", "ext_spins", 10, 1)) });
            Assert.Equal(new[] { "ext_spins" }, withoutPromoService.ProductExternalIds);
        }

        [Fact]
        public void StorePricesAreFormattedAndAFailedUpdateEmptiesTheList()
        {
            // Invariant culture settles the separators: "1234.5" parses to 1234.5 and formats with
            // a comma group separator and two decimals as "1,234.50".
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            GameBootstrap game = DemoScene.Load().Bootstrap;
            ShopProductsHandler shop = game.ShopProductsHandler;
            game.BillingManager.OnStoreProductListAnswered(true, new List<StoreProductDetails>
            {
                new StoreProductDetails { ProductId = "big", Price = "1234.5", PriceCurrencyCode = "EUR" },
                new StoreProductDetails { ProductId = "bad", Price = "free", PriceCurrencyCode = "EUR" }
            });

            Assert.Equal("1,234.50", shop.GetFormattedPriceForProduct("big"));
            // A price that does not parse and an unknown product both format as "Error". An
            // unknown product's currency falls back to "USD".
            Assert.Equal("Error", shop.GetFormattedPriceForProduct("bad"));
            Assert.Equal("Error", shop.GetFormattedPriceForProduct("unknown"));
            Assert.Equal("USD", shop.GetCurrencyCodeForProduct("unknown"));

            // A failed answer with a null list clears what the earlier answer stored, so "big" no
            // longer exists and its currency drops to the USD fallback.
            game.BillingManager.OnStoreProductListAnswered(false, null);
            Assert.False(shop.DoesShopProductExist("big"));
            Assert.Equal("USD", shop.GetCurrencyCodeForProduct("big"));
        }

        [Fact]
        public void PurchaseVerificationFollowsTheServersAnswer()
        {
            GameBootstrap game = JobTests.LoadWithCashTransaction();

            // With the response code as the loaded scene leaves it, the answer is
            // VerificationFailed. ReceiptAlreadyUsed counts as success, and OK for a transaction
            // the shop never started is an error.
            Assert.Equal(PurchaseProgressStateType.VerificationFailed, JobTests.VerifyOne(game, Program.Purchase("ext_cash", "tx-1")).VerificationState);
            JellyServiceLocator.CkmClient.ValidationResponseCode = TransactionResponseCodeType.ReceiptAlreadyUsed;
            Assert.Equal(PurchaseProgressStateType.VerificationSuccess, JobTests.VerifyOne(game, Program.Purchase("ext_cash", "tx-1")).VerificationState);
            JellyServiceLocator.CkmClient.ValidationResponseCode = TransactionResponseCodeType.OK;
            Assert.Equal(PurchaseProgressStateType.VerificationError, JobTests.VerifyOne(game, Program.Purchase("ext_cash", "tx-unknown")).VerificationState);

            // A purchase with no transaction id is matched through "cash" and gets the shop's
            // transaction, tx-1, written into its ExtraInfo.
            TransactionProduct noTransactionId = Program.Purchase("cash", null);
            Assert.Equal(PurchaseProgressStateType.VerificationSuccess, JobTests.VerifyOne(game, noTransactionId).VerificationState);
            Assert.Equal("tx-1", noTransactionId.ExtraInfo);

            List<PurchaseProgressStateType> callbackStates = new List<PurchaseProgressStateType>();
            // When the callback throws on success, the verifier calls it a second time with
            // VerificationError. The callback therefore sees Success then Error, and the exception
            // does not reach the test.
            game.PurchaseVerifier.Verify(Program.Purchase("ext_cash", "tx-1"), result =>
            {
                callbackStates.Add(result.VerificationState);
                if (callbackStates.Count == 1)
                {
                    throw new InvalidOperationException("the callback failed");
                }
            });
            Assert.Equal(new[] { PurchaseProgressStateType.VerificationSuccess, PurchaseProgressStateType.VerificationError }, callbackStates);

            List<VerificationResult> noResults = null;
            // An empty list still calls back, with an empty list rather than null.
            game.PurchaseVerifier.VerifyMultiple(new List<TransactionProduct>(), results => noResults = results);
            Assert.Empty(noResults);
        }

        [Fact]
        public void AllGroupCallsSwitchEveryCanvasAndAGroupOnlyItsOwn()
        {
            DemoScene scene = DemoScene.Load();
            IGuiRaycastService service = scene.Bootstrap.GuiRaycastService;

            // DisableAll followed by enabling Popups leaves only the second raycaster on, so a
            // group switch touches its own canvases and nothing else. EnableAll then turns all
            // four back on.
            service.DisableAllGuiRaycastGroups();
            service.EnableGuiRaycastGroup(GuiRaycastGroup.Popups);
            Assert.Equal(new[] { false, true, false, false }, Array.ConvertAll(scene.Raycasters, r => r.enabled));
            service.EnableAllGuiRaycastGroups();
            Assert.Equal(new[] { true, true, true, true }, Array.ConvertAll(scene.Raycasters, r => r.enabled));
        }

        [Fact]
        public void BonusRoundDataComesBeforeTheStartSignalAndDisposeStopsTheEndSignals()
        {
            GameBootstrap game = DemoScene.Load().Bootstrap;
            List<long> rewardsSeenAtStart = null;
            // The listener reads the data while the start signal is dispatched. Seeing [50] shows
            // StartMiniGame stores the rewards before it dispatches.
            game.MiniGameManager.StartPickUntilFailMiniGameSignal.AddListener(() => rewardsSeenAtStart = game.MiniGameManager.PickUntilFailData.Rewards);
            game.MiniGameManager.StartMiniGame(MiniGameNameType.EasterPickUntilFail, new SpinWheelResponse { MgpufData = JobTests.Round(50) });
            Assert.Equal(new long[] { 50 }, rewardsSeenAtStart);

            game.MiniGameManager.PlayMiniGameTeaser(MiniGameNameType.EasterPickUntilFail);
            // Destroying the bootstrap's GameObject detaches the manager from its end signals.
            // Dispatching them afterwards leaves both the running flag, set by StartMiniGame
            // above, and the teaser flag true.
            UnityEngine.Object.Destroy(game.gameObject);
            game.MiniGameManager.EndMiniGamePickUntilFailSignal.Dispatch();
            game.MiniGameManager.EndTeaseMiniGamePickUntilFailSignal.Dispatch();
            Assert.True(game.MiniGameManager.IsMiniGameRunning);
            Assert.True(game.MiniGameManager.IsMiniGameTeaserRunning);

            Exception rejection = null;
            // A type cast from 99 comes back as a rejected promise whose exception message names
            // the value, rather than as a thrown exception.
            game.MiniGameManager.LoadMiniGame((MiniGameNameType)99).Catch(exception => rejection = exception);
            Assert.Contains("unknown type: 99", rejection.Message);
        }

        [Fact]
        public void AnimationPromisesWaitForTheirStateToExitOnce()
        {
            DemoScene scene = DemoScene.Load();
            Promise cover = (Promise)scene.FxManager.PlayCoverLeavesAnimation();
            // Entering a different state first does not count. The promise stays pending while
            // CoverLeavesState is active and resolves when that state is left for Idle.
            scene.LeavesAnimator.Play("UncoverLeavesState");
            scene.LeavesAnimator.Play("CoverLeavesState");
            Assert.Equal(PromiseState.Pending, cover.CurState);
            scene.LeavesAnimator.Play("Idle");
            Assert.Equal(PromiseState.Resolved, cover.CurState);

            // A second pass through CoverLeavesState leaves the already resolved promise as it is,
            // so each promise waits for one exit.
            scene.LeavesAnimator.Play("CoverLeavesState");
            scene.LeavesAnimator.Play("Idle");
            Assert.Equal(PromiseState.Resolved, cover.CurState);
        }

        [Fact]
        public void ClaimClicksDispatchOnceEachUntilTheEndPopupIsHidden()
        {
            DemoScene scene = DemoScene.Load();
            int claims = 0;
            scene.FxManager.ClaimMiniGamePickUntilFailSignal.AddListener(() => claims++);
            MiniGamePickUntilFailData data = new MiniGamePickUntilFailData(JobTests.Round(10).MgpufInfo);

            // Showing the popup twice still wires the claim once: one click gives one claim.
            scene.FxManager.ShowMiniGameEndPopup(0, data);
            scene.FxManager.ShowMiniGameEndPopup(0, data);
            scene.EndPopup.OnButtonClicked();
            Assert.Equal(1, claims);
            // Clicks keep counting while the claim animation plays. Once HideState is left for
            // Idle the popup ignores them, so the count stays 2.
            scene.FxManager.PlayMiniGameEndPopupClaimAnimation();
            scene.EndPopup.OnButtonClicked();
            Assert.Equal(2, claims);
            scene.EndPopupAnimator.Play("HideState");
            scene.EndPopupAnimator.Play("Idle");
            scene.EndPopup.OnButtonClicked();
            Assert.Equal(2, claims);
        }
    }
}
