using PirateKings.Assets.Scripts.Framework.Services.Billing;
using PirateKings.Assets.Scripts.Web_Service;
using PirateKings.Framework.Services;

namespace JellyTools
{
    /// <summary>
    /// The services that classes made outside injection reach; GameBootstrap fills it.
    /// </summary>
    public static class JellyServiceLocator
    {
        public static TraceLogManager TraceLogManager { get; set; }
        public static PirateKingsShop PirateKingsShop { get; set; }
        public static CkmClient CkmClient { get; set; }
        public static UserTrackingManager UserTrackingManager { get; set; }
        public static ICoroutineService CoroutineService { get; set; }
    }
}
