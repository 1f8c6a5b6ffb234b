/*
 * Runs a mini game by type. It plays the teaser, starts the game from a spin or login response,
 * and holds the pick-until-fail data set from the server's info or from mock data. It also loads
 * and unloads the game's scene, with a promise for each.
 */
using RSG;
using PirateKings.Framework.DataTypes.MiniGames;
using PirateKings.Framework.DataTypes.MiniGames.PickUntilFail;
using PirateKings.Framework.ScriptableObjectTypes;
using Web_Service.ServerObjects.DataObjects;

namespace PirateKings.Framework.Services
{
    public interface IMiniGameManager
    {
        MiniGamePickUntilFailData PickUntilFailData { get; }
        void PlayMiniGameTeaser(MiniGameNameType miniGameType);
        void StartMiniGame(MiniGameNameType miniGameType, SpinWheelResponse spinResponse);
        void StartMiniGame(MiniGameNameType miniGameType, LoginResponse loginResponse);
        void SetPickUntilFailData(MiniGamePickUntilFailInfo data);
        void SetPickUntilFailData(MiniGamePickUntilFailMockData mockData);
        IPromise LoadMiniGame(MiniGameNameType miniGameType);
        IPromise UnloadMiniGame(MiniGameNameType miniGameType);
    }
}
