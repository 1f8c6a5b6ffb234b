/*
 * Drives the demo end to end on one scene: it loads DemoScene, takes its GameBootstrap and runs
 * each service in turn with sample data, printing what comes back. The store part feeds login
 * items, then store prices, then purchases, so each later step finds the ids the earlier ones set
 * up. The bonus round part moves the mini game manager through teaser, start and end, then plays
 * the fx manager's animations and popups. Animate plays the state each set trigger leads to, and
 * the bootstrap is destroyed at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JellyTools;
using JellyTools.Billing.ProductObject;
using JellyTools.Billing.Verification;
using PirateKings;
using PirateKings.Assets.Scripts.Framework.DataTypes.Store;
using PirateKings.Assets.Scripts.Framework.Services;
using PirateKings.Assets.Scripts.Web_Service.ServerObjects;
using PirateKings.Framework.DataTypes.MiniGames;
using PirateKings.Framework.DataTypes.Store;
using PirateKings.Framework.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using Web_Service.ServerObjects.DataObjects;

namespace Example
{
    /// <summary>
    /// Loads the scene, then runs each job once on sample data, as the server, the store, the
    /// player and the animator controller would, and prints what came back.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            DemoScene scene = DemoScene.Load();
            GameBootstrap game = scene.Bootstrap;

            Print("Premium items");
            // The promo bundle is set on the promo service before the login data arrives, so it is
            // already in place when the premium items handler is initialized.
            game.PromoService.SourceDataPopupA = new PromoPopupSourceData
            {
                PromoPopupBundleOffer = new PromoPopupBundlePremiumPackage { IsValid = true, ExternalId = "com.game.promo_bundle", PremiumItemID = "promo_bundle", PriceTier = 8 }
            };
            // Two cash items, one spin item, a special offer and a triggered sale, whose Cash type
            // is set on the sale rather than on its item.
            game.PremiumItemsHandler.Initialize(new LoginResponse
            {
                CashStorePremiumPackage = Package(Item("cash_1", "com.game.cash_1", 5000, 1), Item("cash_2", "com.game.cash_2", 12000, 2)),
                SpinStorePremiumPackage = Package(Item("spins_1", "com.game.spins_1", 50, 1)),
                SpecialOfferPremiumPackage = new SpecialOfferPremiumPackage { IsValid = true, ExternalId = "com.game.special_offer", PremiumItemID = "special_offer", PriceTier = 5 },
                StoreNonPurchaseItem = new TriggeredSalePremiumItem { PremiumItem = Item("sale_1", "com.game.sale_1", 20000, 3), Type = InAppType.Cash }
            });
            Print("   store ids: {0}", string.Join(", ", game.PremiumItemsHandler.ProductExternalIds));
            PremiumItem spins = game.PremiumItemsHandler.GetPremiumItemByInternalId("spins_1");
            Print("   spins_1: {0} x{1}, {2}, tier {3}", spins.Type, spins.Amount, spins.ExternalId, spins.PriceTier);

            Print("Store prices");
            // The store answers true with details for two of the ids only; spins_1 is left out.
            game.BillingManager.OnStoreProductListAnswered(true, new List<StoreProductDetails>
            {
                new StoreProductDetails { ProductId = "com.game.cash_1", Price = "4.99", PriceCurrencyCode = "EUR" },
                new StoreProductDetails { ProductId = "com.game.cash_2", Price = "1234.5", PriceCurrencyCode = "GBP" }
            });
            // spins_1 is asked for too, to show what the shop handler gives for a product the
            // store sent no details for.
            foreach (string externalId in new[] { "com.game.cash_1", "com.game.cash_2", "com.game.spins_1" })
            {
                Print("   {0}: {1} {2}", externalId, game.ShopProductsHandler.GetFormattedPriceForProduct(externalId), game.ShopProductsHandler.GetCurrencyCodeForProduct(externalId));
            }

            Print("Verify one purchase");
            // Only tx-1001 is recorded with the shop, under internal id cash_1, so the two
            // purchases below differ in whether the shop knows their transaction.
            JellyServiceLocator.PirateKingsShop.AddTransaction("cash_1", "tx-1001");
            TransactionProduct recorded = Purchase("com.game.cash_1", "tx-1001");
            TransactionProduct unknown = Purchase("com.game.cash_2", "tx-9999");
            game.PurchaseVerifier.Verify(recorded, result => Print("   tx-1001: {0}", result.VerificationState));
            game.PurchaseVerifier.Verify(unknown, result => Print("   tx-9999: {0}", result.VerificationState));

            Print("Verify several purchases");
            // Each result is printed as its purchase's ExtraInfo, which Purchase sets to the
            // transaction id, followed by its state, as in tx-1001: then the state.
            game.PurchaseVerifier.VerifyMultiple(new List<TransactionProduct> { recorded, unknown }, results =>
                Print("   {0}", string.Join(", ", results.Select(r => r.TransactionProduct.ExtraInfo + ": " + r.VerificationState))));

            Print("Input on canvas groups {0}", string.Join(", ", DemoScene.RAYCASTER_GROUPS));
            game.GuiRaycastService.DisableGuiRaycastGroup(GuiRaycastGroup.MiniGame);
            // The values follow RAYCASTER_GROUPS, so the third and fourth are the two MiniGame
            // canvases.
            Print("   MiniGame off: {0}", string.Join(", ", scene.Raycasters.Select(r => r.enabled)));
            game.GuiRaycastService.EnableAllGuiRaycastGroups();
            Print("   all on: {0}", string.Join(", ", scene.Raycasters.Select(r => r.enabled)));

            Print("Bonus round state");
            // The teaser and round flags are printed after each step: start, teaser, teaser end
            // signal, round start and round end signal.
            MiniGameManagerState(game, "start");
            game.MiniGameManager.PlayMiniGameTeaser(MiniGameNameType.EasterPickUntilFail);
            MiniGameManagerState(game, "teaser");
            game.MiniGameManager.EndTeaseMiniGamePickUntilFailSignal.Dispatch();
            MiniGameManagerState(game, "teaser ended");
            SpinWheelResponse spinResponse = new SpinWheelResponse
            {
                MgpufData = new MiniGamePickUntilFailServerData { MgpufInfo = new MiniGamePickUntilFailInfo { Rewards = new List<long> { 1000, 2500, 4000 } } }
            };
            // The server's pick-until-fail data sits in the spin response; its three rewards
            // become PickUntilFailData.
            game.MiniGameManager.StartMiniGame(MiniGameNameType.EasterPickUntilFail, spinResponse);
            MiniGameManagerState(game, "started");
            Print("   rewards: {0}", string.Join(", ", game.MiniGameManager.PickUntilFailData.Rewards));
            game.MiniGameManager.EndMiniGamePickUntilFailSignal.Dispatch();
            MiniGameManagerState(game, "ended");

            Print("Bonus round scene");
            // Loading and unloading each print, once their promise resolves, whether the scene at
            // build index 6 is loaded.
            game.MiniGameManager.LoadMiniGame(MiniGameNameType.EasterPickUntilFail)
                .Then(() => Print("   loaded: scene 6 loaded = {0}", SceneManager.GetSceneByBuildIndex(6).isLoaded));
            game.MiniGameManager.UnloadMiniGame(MiniGameNameType.EasterPickUntilFail)
                .Then(() => Print("   unloaded: scene 6 loaded = {0}", SceneManager.GetSceneByBuildIndex(6).isLoaded));

            Print("Bonus round animations");
            MiniGameFxManagerAnimations(scene);

            Print("Bonus round popups");
            scene.FxManager.ShowMiniGameStartPopup().Then(() => Print("   start popup closed"));
            Print("   start popup shown: {0}", scene.StartPopup.gameObject.activeSelf);
            // The start popup's click deactivates it and then raises ButtonClicked, so the next
            // print shows it hidden.
            scene.StartPopup.OnButtonClicked();
            Print("   start popup shown after its click: {0}", scene.StartPopup.gameObject.activeSelf);
            // The listener is added before the end popup is shown and clicked, so a dispatch from
            // those steps is printed.
            scene.FxManager.ClaimMiniGamePickUntilFailSignal.AddListener(() => Print("   claim signal dispatched"));
            // The end popup's Init writes the balance as given and the sum of the rewards, here
            // 1000 + 2500 + 4000 = 7500.
            scene.FxManager.ShowMiniGameEndPopup(150000, game.MiniGameManager.PickUntilFailData);
            Print("   end popup: balance {0}, reward {1}", scene.BalanceText.text, scene.RewardText.text);
            scene.EndPopup.OnButtonClicked();
            scene.FxManager.PlayMiniGameEndPopupClaimAnimation().Then(() => Print("   end popup hide animation done"));
            // Animate only plays HideState if the Hide trigger is already set, so it has to follow
            // the claim animation call.
            Animate(scene.EndPopupAnimator, "Hide", "HideState");
            scene.FxManager.HideMiniGameEndPopup();
            Print("   end popup shown: {0}, music: {1}", scene.EndPopup.gameObject.activeSelf, AudioSource.Sounded.Last());

            UnityEngine.Object.Destroy(game.gameObject);
        }

        private static void MiniGameFxManagerAnimations(DemoScene scene)
        {
            MiniGameFxManager fx = scene.FxManager;
            fx.PlayTeaserAnimation().Then(() => Print("   teaser done"));
            Animate(scene.EnterMiniGameAnimator, "TeaseMiniGame", "TeaserState");
            fx.PlayEnterMiniGameAnimation().Then(() => Print("   enter done"));
            Animate(scene.EnterMiniGameAnimator, "StartMiniGame", "EnterMiniGameState");
            fx.PlayCoverLeavesAnimation().Then(() => Print("   cover leaves done"));
            Animate(scene.LeavesAnimator, "CoverLeaves", "CoverLeavesState");
            fx.PlayUncoverLeavesAnimation().Then(() => Print("   uncover leaves done"));
            Animate(scene.LeavesAnimator, "UncoverLeaves", "UncoverLeavesState");
            fx.CoverLeavesInstantly();
            // Checks whether layer 0 of the leaves animator now stands in the Leaves Covered
            // state.
            Print("   leaves covered at once: {0}", scene.LeavesAnimator.GetCurrentAnimatorStateInfo(0).IsName("Leaves Covered"));
            fx.PlayBlast().Then(() => Print("   blast done, particles playing: {0}", scene.BlastParticleSystem.isPlaying));
            fx.SetTeaserCameraEnabled(true);
            // The camera's GameObject is checked between switching it on and switching it off
            // again.
            Print("   teaser camera on: {0}", scene.BlastCamera.gameObject.activeSelf);
            fx.SetTeaserCameraEnabled(false);
        }

        /// <summary>
        /// What the controller asset would do: a set trigger leads into the state, which then
        /// ends and goes back to idle.
        /// </summary>
        private static void Animate(Animator animator, string trigger, string stateName)
        {
            // GetBool reads whether the trigger is set; when it is, the state is entered and then
            // left for Idle, so enter and exit actions on that state both run.
            if (animator.GetBool(trigger))
            {
                animator.Play(stateName);
                animator.Play("Idle");
            }
        }

        private static void MiniGameManagerState(GameBootstrap game, string moment)
        {
            Print("   {0}: teaser running {1}, round running {2}", moment, game.MiniGameManager.IsMiniGameTeaserRunning, game.MiniGameManager.IsMiniGameRunning);
        }

        public static PremiumItem Item(string id, string externalId, long amount, int priceTier)
        {
            return new PremiumItem { ID = id, ExternalId = externalId, Amount = amount, PriceTier = priceTier };
        }

        public static ClientPremiumPackage Package(params PremiumItem[] items)
        {
            return new ClientPremiumPackage { Items = items.ToList() };
        }

        /// <summary>
        /// ExtraInfo carries the transaction id and the receipt is built from it, so tx-1001 gives
        /// receipt-tx-1001.
        /// </summary>
        public static TransactionProduct Purchase(string productId, string transactionId)
        {
            return new TransactionProduct { ProductId = productId, ExtraInfo = transactionId, ReceiptData = "receipt-" + transactionId, ReceiptSignature = "signature" };
        }

        private static void Print(string format, params object[] args)
        {
            // args are Console.WriteLine format arguments, so {0}, {1} in format pick them in
            // order.
            Console.WriteLine(format, args);
        }
    }
}
