/*
 * Plain settable properties with no logic: the premium packages and triggered-sale items of the
 * login answer, plus the pick-until-fail data that SpinWheelResponse carries as well.
 */
using PirateKings.Assets.Scripts.Framework.DataTypes.Store;
using PirateKings.Assets.Scripts.Web_Service.ServerObjects;
using PirateKings.Framework.DataTypes.Store;
using Web_Service.ServerObjects.DataObjects;

namespace PirateKings
{
    /// <summary>
    /// The parts of the server's login answer that the store and the bonus round read.
    /// </summary>
    public class LoginResponse
    {
        /// <summary>
        /// Eight properties share ClientPremiumPackage; the special offer and the two
        /// triggered-sale items each have their own type.
        /// </summary>
        public ClientPremiumPackage CashStorePremiumPackage { get; set; }
        public ClientPremiumPackage SpinStorePremiumPackage { get; set; }
        public ClientPremiumPackage OutOfCashPremiumPackage { get; set; }
        public ClientPremiumPackage OutOfSpinsPremiumPackage { get; set; }
        public ClientPremiumPackage SlotTokensPremiumPackage { get; set; }
        public ClientPremiumPackage PowerupsPremiumPackage { get; set; }
        public ClientPremiumPackage CashUpsalePremiumPackage { get; set; }
        public ClientPremiumPackage SpinUpsalePremiumPackage { get; set; }
        public SpecialOfferPremiumPackage SpecialOfferPremiumPackage { get; set; }
        public TriggeredSalePremiumItem StoreNonPurchaseItem { get; set; }
        public TriggeredSalePremiumItem NativeNonPurchaseItem { get; set; }
        public MiniGamePickUntilFailServerData MgpufData { get; set; }
    }

    public class SpinWheelResponse
    {
        /// <summary>
        /// Same type as LoginResponse.MgpufData, so both answers carry the round's data in one
        /// shape.
        /// </summary>
        public MiniGamePickUntilFailServerData MgpufData { get; set; }
    }
}
