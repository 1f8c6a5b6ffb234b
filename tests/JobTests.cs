/*
 * Drives each game job once through a scene from DemoScene.Load: premium items built from a login
 * response and promo bundles, store prices from the billing manager's product list, purchase
 * verification against the server's answer, canvas raycast groups, and the bonus round's state,
 * scene loading, animations and popups. Each test takes the GameBootstrap or the whole DemoScene,
 * sets its inputs, calls the job and asserts what the scene's components and JellyServiceLocator's
 * services hold afterwards. Round, VerifyOne and LoadWithCashTransaction are shared with
 * RuleTests, so both files verify purchases against the same shop and transaction. Parallel runs
 * are turned off for the assembly because the tests write static state such as
 * JellyServiceLocator's services and Unity's loaded scenes.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Example;
using JellyTools;
using JellyTools.Billing.Misc;
using JellyTools.Billing.ProductObject;
using JellyTools.Billing.Verification;
using PirateKings;
using PirateKings.Assets.Scripts.Framework.DataTypes.Store;
using PirateKings.Assets.Scripts.Framework.Services;
using PirateKings.Assets.Scripts.Web_Service.ServerObjects.Types;
using PirateKings.Framework.DataTypes.MiniGames;
using PirateKings.Framework.DataTypes.Store;
using PirateKings.Framework.ScriptableObjectTypes;
using RSG;
using UnityEngine;
using UnityEngine.SceneManagement;
using Web_Service.ServerObjects.DataObjects;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// One test a job, each on a scene loaded as the example loads it.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Wraps the given rewards, in the order given, in the server data shape that StartMiniGame
        /// reads from a response's MgpufData. For example, Round(100, 250) yields Rewards [100,
        /// 250], which the end popup later sums to 350.
        /// </summary>
        public static MiniGamePickUntilFailServerData Round(params long[] rewards)
        {
            return new MiniGamePickUntilFailServerData { MgpufInfo = new MiniGamePickUntilFailInfo { Rewards = rewards.ToList() } };
        }

        /// <summary>
        /// Returns whatever the callback assigned before Verify returned, or null if Verify has not
        /// called back by then.
        /// </summary>
        public static VerificationResult VerifyOne(GameBootstrap game, TransactionProduct product)
        {
            VerificationResult verificationResult = null;
            game.PurchaseVerifier.Verify(product, result => verificationResult = result);
            return verificationResult;
        }

        /// <summary>
        /// A scene whose shop sells one cash item, with the server's transaction "tx-1" started
        /// for it.
        /// </summary>
        public static GameBootstrap LoadWithCashTransaction()
        {
            GameBootstrap game = DemoScene.Load().Bootstrap;
            // Item "cash" sells under external id ext_cash with amount 100 and price tier 7.
            // OnePurchaseVerifiedByTheServerReportsItsPriceTier expects that tier to be reported
            // as "7".
            game.PremiumItemsHandler.Initialize(new LoginResponse { CashStorePremiumPackage = Program.Package(Program.Item("cash", "ext_cash", 100, 7)) });
            // Starts transaction tx-1 for internal id "cash", so verifying ext_cash with tx-1
            // finds a match. Any other transaction id, such as tx-2 or tx-unknown, has none and
            // ends in VerificationError.
            JellyServiceLocator.PirateKingsShop.AddTransaction("cash", "tx-1");
            return game;
        }

        [Fact]
        public void PremiumItemsComeFromLoginAndPromoBundles()
        {
            GameBootstrap game = DemoScene.Load().Bootstrap;
            // The promo source is set before Initialize, which reads the promo service's bundle
            // offer along with the login packages; the bundle's id "promo" must come out as a
            // SpecialBundle item.
            game.PromoService.SourceDataPopupB = new PromoPopupSourceData
            {
                PromoPopupBundleOffer = new PromoPopupBundlePremiumPackage { IsValid = true, ExternalId = "ext_promo", PremiumItemID = "promo", PriceTier = 4 }
            };
            game.PremiumItemsHandler.Initialize(new LoginResponse
            {
                CashStorePremiumPackage = Program.Package(Program.Item("cash", "ext_cash", 100, 1)),
                SpinStorePremiumPackage = Program.Package(Program.Item("spins", "ext_spins", 10, 2)),
                SpecialOfferPremiumPackage = new SpecialOfferPremiumPackage { IsValid = true, ExternalId = "ext_offer", PremiumItemID = "offer", PriceTier = 3 }
            });

            // External ids follow the login packages in order (cash, spins, special offer), with
            // the valid promo bundle appended last.
            Assert.Equal(new[] { "ext_cash", "ext_spins", "ext_offer", "ext_promo" }, game.PremiumItemsHandler.ProductExternalIds);
            // Each item's InAppType follows the source it came from: the spin store gives Spins
            // and the promo bundle gives SpecialBundle. An id nobody supplied gives null rather
            // than an exception.
            Assert.Equal(InAppType.Spins, game.PremiumItemsHandler.GetPremiumItemByInternalId("spins").Type);
            Assert.Equal(InAppType.SpecialBundle, game.PremiumItemsHandler.GetPremiumItemByInternalId("promo").Type);
            Assert.Null(game.PremiumItemsHandler.GetPremiumItemByInternalId("missing"));
        }

        [Fact]
        public void StorePricesComeFromTheBillingManagersProductList()
        {
            // Setting the culture to invariant makes the formatted price "4.99" independent of the
            // machine's locale.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            GameBootstrap game = DemoScene.Load().Bootstrap;
            // A successful answer (true) is what fills the ShopProductsHandler. Prices and
            // currency codes are then read back by external product id.
            game.BillingManager.OnStoreProductListAnswered(true, new List<StoreProductDetails>
            {
                new StoreProductDetails { ProductId = "ext_cash", Price = "4.99", PriceCurrencyCode = "EUR" }
            });

            Assert.Equal("4.99", game.ShopProductsHandler.GetFormattedPriceForProduct("ext_cash"));
            Assert.Equal("EUR", game.ShopProductsHandler.GetCurrencyCodeForProduct("ext_cash"));
            Assert.True(game.ShopProductsHandler.DoesShopProductExist("ext_cash"));
        }

        [Fact]
        public void OnePurchaseVerifiedByTheServerReportsItsPriceTier()
        {
            GameBootstrap game = LoadWithCashTransaction();
            // With the server answering OK, the verifier reports success and hands the matched
            // item's price tier, 7, to the tracking manager as the string "7".
            JellyServiceLocator.CkmClient.ValidationResponseCode = TransactionResponseCodeType.OK;

            VerificationResult result = VerifyOne(game, Program.Purchase("ext_cash", "tx-1"));

            Assert.Equal(PurchaseProgressStateType.VerificationSuccess, result.VerificationState);
            Assert.Equal(new[] { "7" }, JellyServiceLocator.UserTrackingManager.ReportedPriceTiers);
        }

        [Fact]
        public void SeveralPurchasesAreVerifiedInOrder()
        {
            GameBootstrap game = LoadWithCashTransaction();
            JellyServiceLocator.CkmClient.ValidationResponseCode = TransactionResponseCodeType.OK;
            List<VerificationResult> results = null;

            // ext_other with tx-2 has no started transaction and fails first. The results still
            // come back as one list in input order, so a failed product neither stops nor reorders
            // the ones after it.
            game.PurchaseVerifier.VerifyMultiple(new List<TransactionProduct> { Program.Purchase("ext_other", "tx-2"), Program.Purchase("ext_cash", "tx-1") }, r => results = r);

            Assert.Equal(new[] { "tx-2", "tx-1" }, results.Select(r => r.TransactionProduct.ExtraInfo));
            Assert.Equal(new[] { PurchaseProgressStateType.VerificationError, PurchaseProgressStateType.VerificationSuccess }, results.Select(r => r.VerificationState));
        }

        [Fact]
        public void InputIsSwitchedByCanvasGroup()
        {
            DemoScene scene = DemoScene.Load();

            // Disabling the MiniGame group turns off the third and fourth raycasters; the first
            // two belong to other groups and stay on. Enabling the group again restores all four.
            scene.Bootstrap.GuiRaycastService.DisableGuiRaycastGroup(GuiRaycastGroup.MiniGame);
            Assert.Equal(new[] { true, true, false, false }, scene.Raycasters.Select(r => r.enabled));
            scene.Bootstrap.GuiRaycastService.EnableGuiRaycastGroup(GuiRaycastGroup.MiniGame);
            Assert.All(scene.Raycasters, r => Assert.True(r.enabled));
        }

        [Fact]
        public void BonusRoundStateAndDataFollowTheSignals()
        {
            GameBootstrap game = DemoScene.Load().Bootstrap;

            // The teaser flag is set by PlayMiniGameTeaser and cleared by dispatching the
            // end-of-teaser signal. The running flag works the same way with StartMiniGame and the
            // end signal.
            game.MiniGameManager.PlayMiniGameTeaser(MiniGameNameType.EasterPickUntilFail);
            Assert.True(game.MiniGameManager.IsMiniGameTeaserRunning);
            game.MiniGameManager.EndTeaseMiniGamePickUntilFailSignal.Dispatch();
            Assert.False(game.MiniGameManager.IsMiniGameTeaserRunning);

            // StartMiniGame takes its rewards from the response's MgpufData, whether the response
            // is a SpinWheelResponse or, below, a LoginResponse.
            game.MiniGameManager.StartMiniGame(MiniGameNameType.EasterPickUntilFail, new SpinWheelResponse { MgpufData = Round(100, 200) });
            Assert.True(game.MiniGameManager.IsMiniGameRunning);
            Assert.Equal(new long[] { 100, 200 }, game.MiniGameManager.PickUntilFailData.Rewards);
            game.MiniGameManager.EndMiniGamePickUntilFailSignal.Dispatch();
            Assert.False(game.MiniGameManager.IsMiniGameRunning);

            game.MiniGameManager.StartMiniGame(MiniGameNameType.EasterPickUntilFail, new LoginResponse { MgpufData = Round(300) });
            Assert.Equal(new long[] { 300 }, game.MiniGameManager.PickUntilFailData.Rewards);
            // SetPickUntilFailData replaces the current rewards with the ScriptableObject's list,
            // so the last call wins: [300] becomes [400].
            MiniGamePickUntilFailMockData mockData = ScriptableObject.CreateInstance<MiniGamePickUntilFailMockData>();
            mockData.Rewards.Add(400);
            game.MiniGameManager.SetPickUntilFailData(mockData);
            Assert.Equal(new long[] { 400 }, game.MiniGameManager.PickUntilFailData.Rewards);
        }

        [Fact]
        public void BonusRoundSceneIsLoadedAdditivelyAndUnloaded()
        {
            GameBootstrap game = DemoScene.Load().Bootstrap;
            // Loading build index 0 in Single mode gives a base scene first. LoadMiniGame must add
            // build index 6 additively, which the check that index 0 is still loaded confirms.
            // Both promises are resolved by the time the checks run.
            SceneManager.LoadSceneAsync(0, LoadSceneMode.Single);

            IPromise loaded = game.MiniGameManager.LoadMiniGame(MiniGameNameType.EasterPickUntilFail);
            Assert.True(SceneManager.GetSceneByBuildIndex(6).isLoaded);
            Assert.True(SceneManager.GetSceneByBuildIndex(0).isLoaded);
            IPromise unloaded = game.MiniGameManager.UnloadMiniGame(MiniGameNameType.EasterPickUntilFail);
            Assert.False(SceneManager.GetSceneByBuildIndex(6).isLoaded);
            Assert.Equal(PromiseState.Resolved, ((Promise)loaded).CurState);
            Assert.Equal(PromiseState.Resolved, ((Promise)unloaded).CurState);
        }

        [Fact]
        public void BonusRoundAnimationsEndWithTheirStates()
        {
            DemoScene scene = DemoScene.Load();
            // Each Fx promise resolves when its animator leaves the state it waits for. The teaser
            // promise resolves as TeaserState is left for EnterMiniGameState, and the enter
            // promise as that state is left for Idle.
            Promise teaser = (Promise)scene.FxManager.PlayTeaserAnimation();
            Promise enter = (Promise)scene.FxManager.PlayEnterMiniGameAnimation();
            Assert.True(scene.EnterMiniGameAnimator.GetBool("StartMiniGame"));
            scene.EnterMiniGameAnimator.Play("TeaserState");
            scene.EnterMiniGameAnimator.Play("EnterMiniGameState");
            scene.EnterMiniGameAnimator.Play("Idle");
            Promise cover = (Promise)scene.FxManager.PlayCoverLeavesAnimation();
            Promise uncover = (Promise)scene.FxManager.PlayUncoverLeavesAnimation();
            // Cover resolves as CoverLeavesState is left for UncoverLeavesState. Uncover resolves
            // when CoverLeavesInstantly moves the leaves animator on to "Leaves Covered".
            scene.LeavesAnimator.Play("CoverLeavesState");
            scene.LeavesAnimator.Play("UncoverLeavesState");
            scene.FxManager.CoverLeavesInstantly();

            Assert.All(new[] { teaser, enter, cover, uncover }, p => Assert.Equal(PromiseState.Resolved, p.CurState));
            Assert.True(scene.LeavesAnimator.GetCurrentAnimatorStateInfo(0).IsName("Leaves Covered"));
            Assert.Equal("Audio/SoundFX/EasterMiniGameLeavesClose", AudioSource.Sounded.Last());

            // By the time the blast promise is resolved, the particle system is no longer playing
            // and the explosion clip is the last sound recorded.
            Promise blast = (Promise)scene.FxManager.PlayBlast();
            Assert.Equal(PromiseState.Resolved, blast.CurState);
            Assert.False(scene.BlastParticleSystem.isPlaying);
            Assert.Equal("Audio/SoundFX/EasterMiniGameBombExplosion", AudioSource.Sounded.Last());
            scene.FxManager.SetTeaserCameraEnabled(true);
            Assert.True(scene.BlastCamera.gameObject.activeSelf);
        }

        [Fact]
        public void BonusRoundPopupsOpenClaimAndHide()
        {
            DemoScene scene = DemoScene.Load();
            int claims = 0;
            // Counting claim signals shows that a click on the end popup dispatches
            // ClaimMiniGamePickUntilFailSignal exactly once.
            scene.FxManager.ClaimMiniGamePickUntilFailSignal.AddListener(() => claims++);

            Promise startClosed = (Promise)scene.FxManager.ShowMiniGameStartPopup();
            Assert.True(scene.StartPopup.gameObject.activeSelf);
            scene.StartPopup.OnButtonClicked();
            Assert.False(scene.StartPopup.gameObject.activeSelf);
            Assert.Equal(PromiseState.Resolved, startClosed.CurState);

            // The balance, 5000, is shown as given. The reward text is the sum of the round's
            // rewards: 100 + 250 = 350.
            scene.FxManager.ShowMiniGameEndPopup(5000, new PirateKings.Framework.DataTypes.MiniGames.PickUntilFail.MiniGamePickUntilFailData(Round(100, 250).MgpufInfo));
            Assert.Equal("5000", scene.BalanceText.text);
            Assert.Equal("350", scene.RewardText.text);
            scene.EndPopup.OnButtonClicked();
            Assert.Equal(1, claims);
            // The claim animation sets the Hide bool, and its promise resolves when HideState is
            // left for Idle.
            Promise endClosed = (Promise)scene.FxManager.PlayMiniGameEndPopupClaimAnimation();
            Assert.True(scene.EndPopupAnimator.GetBool("Hide"));
            scene.EndPopupAnimator.Play("HideState");
            scene.EndPopupAnimator.Play("Idle");
            Assert.Equal(PromiseState.Resolved, endClosed.CurState);

            // Hiding the end popup deactivates it and switches the audio back to the main theme
            // music.
            scene.FxManager.HideMiniGameEndPopup();
            Assert.False(scene.EndPopup.gameObject.activeSelf);
            Assert.Equal("Audio/Music/MainTheme", AudioSource.Sounded.Last());
        }
    }
}
