/*
 * Builds the game's services in Awake, in an order set by what each one is given, and disposes the
 * mini-game manager in OnDestroy. Shared services go into JellyServiceLocator first, so the
 * coroutine service stored there can be handed on to MiniGameManager. Each service that receives
 * another is made after it: PromoService before PremiumItemsHandler, which then goes to
 * PirateKingsShop, and BillingManager before ShopProductsHandler.Initialize. MiniGameManager gets
 * its coroutine service and four signals before its Constructor method is called.
 */
using JellyTools;
using JellyTools.Billing;
using JellyTools.Billing.Verification.Interfaces;
using PirateKings.Assets.Scripts.Framework.Services;
using PirateKings.Assets.Scripts.Framework.Services.Billing;
using PirateKings.Assets.Scripts.Framework.Services.Billing.PurchaseVerifier;
using PirateKings.Assets.Scripts.Web_Service;
using PirateKings.Framework.Services;
using PirateKings.Framework.Signals.MiniGames;
using UnityEngine;

namespace PirateKings
{
    /// <summary>
    /// The class the engine starts: makes the game's services and joins them, filling the service
    /// locator and the injections by hand. The properties are what the host's part feeds.
    /// </summary>
    public class GameBootstrap : MonoBehaviour
    {
        #region Serialized fields

        /// <summary>
        /// Awake writes to this field without a null check, so the scene must set it.
        /// </summary>
        [SerializeField] private MiniGameFxManager _miniGameFxManager;
        /// <summary>
        /// Passed whole to the GuiRaycastService constructor in Awake.
        /// </summary>
        [SerializeField] private GuiRaycastServiceData[] _guiRaycastServiceData;

        #endregion

        #region Properties

        public PromoService PromoService { get; private set; }
        public PremiumItemsHandler PremiumItemsHandler { get; private set; }
        public BillingManager BillingManager { get; private set; }
        public ShopProductsHandler ShopProductsHandler { get; private set; }
        public IVerifier PurchaseVerifier { get; private set; }
        public IGuiRaycastService GuiRaycastService { get; private set; }
        public MiniGameManager MiniGameManager { get; private set; }

        #endregion

        #region Monobehaviour

        protected void Awake()
        {
            JellyServiceLocator.TraceLogManager = new TraceLogManager();
            // The component is added to this game object, and the same instance is given to
            // MiniGameManager below.
            JellyServiceLocator.CoroutineService = gameObject.AddComponent<CoroutineService>();
            JellyServiceLocator.CkmClient = new CkmClient();
            JellyServiceLocator.UserTrackingManager = new UserTrackingManager();

            PromoService = new PromoService();
            PremiumItemsHandler = new PremiumItemsHandler(PromoService);
            JellyServiceLocator.PirateKingsShop = new PirateKingsShop(PremiumItemsHandler);
            BillingManager = new BillingManager();
            ShopProductsHandler = new ShopProductsHandler();
            ShopProductsHandler.Initialize(BillingManager);
            PurchaseVerifier = new PirateKingsPurchaseVerifierFactory().CreatePirateKingsVerifier();

            GuiRaycastService = new GuiRaycastService(_guiRaycastServiceData);

            MiniGameManager = new MiniGameManager();
            MiniGameManager.CoroutineService = JellyServiceLocator.CoroutineService;
            MiniGameManager.StartPickUntilFailMiniGameSignal = new StartMiniGamePickUntilFailSignal();
            MiniGameManager.EndMiniGamePickUntilFailSignal = new EndMiniGamePickUntilFailSignal();
            MiniGameManager.StartTeaseMiniGamePickUntilFailSignal = new StartTeaseMiniGamePickUntilFailSignal();
            MiniGameManager.EndTeaseMiniGamePickUntilFailSignal = new EndTeaseMiniGamePickUntilFailSignal();
            // Called only after all five properties above are set.
            MiniGameManager.Constructor();
            _miniGameFxManager.ClaimMiniGamePickUntilFailSignal = new ClaimMiniGamePickUntilFailSignal();
        }

        protected void OnDestroy()
        {
            // Disposes the manager made in Awake; no other member sets it.
            MiniGameManager.Dispose();
        }

        #endregion
    }
}
