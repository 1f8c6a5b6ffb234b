/*
 * The bonus round's visuals: teaser, enter, leaves and blast animations return promises the caller
 * chains on, while the start and end popups and the teaser camera are shown or hidden.
 */
using RSG;
using PirateKings.Framework.DataTypes.MiniGames.PickUntilFail;

namespace PirateKings.Framework.Services
{
    public interface IMiniGameFxManager
    {
        IPromise PlayTeaserAnimation();
        IPromise PlayEnterMiniGameAnimation();
        IPromise PlayCoverLeavesAnimation();
        IPromise PlayUncoverLeavesAnimation();
        void CoverLeavesInstantly();
        IPromise PlayBlast();
        void SetTeaserCameraEnabled(bool isEnabled);
        IPromise ShowMiniGameStartPopup();
        void ShowMiniGameEndPopup(long currentCashBalance, MiniGamePickUntilFailData data);
        IPromise PlayMiniGameEndPopupClaimAnimation();
        void HideMiniGameEndPopup();
    }
}
