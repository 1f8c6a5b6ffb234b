/*
 * Tracks whether the pick-until-fail mini game or its teaser is running, stores its data, and
 * loads or unloads its scene. Start and teaser calls set a flag and dispatch a start signal. Each
 * flag is cleared only when the matching end signal arrives, through listeners added in the
 * PostConstruct method and removed in Dispose. Scene work runs as a coroutine on the injected
 * coroutine service and returns a promise that resolves once Unity finishes the operation.
 */
using System;
using System.Collections;

using RSG;

using UnityEngine;
using UnityEngine.SceneManagement;

using PirateKings.Framework.DataTypes.MiniGames;
using PirateKings.Framework.DataTypes.MiniGames.PickUntilFail;
using PirateKings.Framework.Signals.MiniGames;
using PirateKings.Framework.ScriptableObjectTypes;
using Web_Service.ServerObjects.DataObjects;

namespace PirateKings.Framework.Services
{
    public class MiniGameManager : IMiniGameManager, IDisposable
    {
        #region Injects

        [Inject] public ICoroutineService CoroutineService { get; set; }

        #region Signals

        [Inject] public StartMiniGamePickUntilFailSignal StartPickUntilFailMiniGameSignal { get; set; }
        [Inject] public EndMiniGamePickUntilFailSignal EndMiniGamePickUntilFailSignal { get; set; }
        [Inject] public StartTeaseMiniGamePickUntilFailSignal StartTeaseMiniGamePickUntilFailSignal { get; set; }
        [Inject] public EndTeaseMiniGamePickUntilFailSignal EndTeaseMiniGamePickUntilFailSignal { get; set; }

        #endregion

        #endregion

        public bool IsMiniGameRunning { get; private set; }
        public bool IsMiniGameTeaserRunning { get; private set; }

        /// <summary>
        /// Unlike the two flags above, this one can be set from outside and is neither read nor
        /// written in this class.
        /// </summary>
        public bool IsMiniGameInProgress { get; set; }

        #region PostConstruct

        /// <summary>
        /// Runs after injection, because the signals it subscribes to are injected properties that
        /// a regular constructor would not see yet.
        /// </summary>
        [PostConstruct]
        public void Constructor()
        {
            IsMiniGameRunning = false;
            IsMiniGameTeaserRunning = false;
            EndMiniGamePickUntilFailSignal.AddListener(OnMiniGameFinished);
            EndTeaseMiniGamePickUntilFailSignal.AddListener(OnTeaserFinished);
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Removes the listeners added in Constructor, so the signals stop calling into a disposed
        /// manager.
        /// </summary>
        public void Dispose()
        {
            EndMiniGamePickUntilFailSignal.RemoveListener(OnMiniGameFinished);
            EndTeaseMiniGamePickUntilFailSignal.RemoveListener(OnTeaserFinished);
        }

        #endregion

        #region Private methods

        private void OnMiniGameFinished()
        {
            IsMiniGameRunning = false;
        }

        private void OnTeaserFinished()
        {
            IsMiniGameTeaserRunning = false;
        }

        #endregion

        #region IMiniGameManager

        /// <summary>
        /// Only EasterPickUntilFail is handled; any other type is ignored, so the flag keeps its
        /// value and nothing is dispatched.
        /// </summary>
        public void PlayMiniGameTeaser(MiniGameNameType miniGameType)
        {
            switch (miniGameType)
            {
                case MiniGameNameType.EasterPickUntilFail:
                    IsMiniGameTeaserRunning = true;
                    StartTeaseMiniGamePickUntilFailSignal.Dispatch();
                    break;
            }
        }

        /// <summary>
        /// The flag and PickUntilFailData are set before the dispatch, so start-signal listeners
        /// already see the running state and the new data. This overload reads the data from a spin
        /// response; the next one reads it from a login response.
        /// </summary>
        public void StartMiniGame(MiniGameNameType miniGameType, SpinWheelResponse spinResponse)
        {
            switch (miniGameType)
            {
                case MiniGameNameType.EasterPickUntilFail:
                    IsMiniGameRunning = true;
                    SetPickUntilFailData(spinResponse.MgpufData.MgpufInfo);
                    StartPickUntilFailMiniGameSignal.Dispatch();
                    break;
            }
        }

        public void StartMiniGame(MiniGameNameType miniGameType, LoginResponse loginResponse)
        {
            switch (miniGameType)
            {
                case MiniGameNameType.EasterPickUntilFail:
                    IsMiniGameRunning = true;
                    SetPickUntilFailData(loginResponse.MgpufData.MgpufInfo);
                    StartPickUntilFailMiniGameSignal.Dispatch();
                    break;
            }
        }

        public MiniGamePickUntilFailData PickUntilFailData { get; private set; }

        public void SetPickUntilFailData(MiniGamePickUntilFailInfo data)
        {
            PickUntilFailData = new MiniGamePickUntilFailData(data);
        }

        /// <summary>
        /// Builds the same data type from mock values and replaces whatever was stored.
        /// </summary>
        public void SetPickUntilFailData(MiniGamePickUntilFailMockData mockData)
        {
            PickUntilFailData = new MiniGamePickUntilFailData(mockData);
        }

        /// <summary>
        /// A known type starts an additive load of build index 6, so the current scene stays
        /// loaded; an unknown type returns an already rejected promise instead of throwing.
        /// </summary>
        public IPromise LoadMiniGame(MiniGameNameType miniGameType)
        {
            var promise = new Promise();
            switch (miniGameType)
            {
                case MiniGameNameType.EasterPickUntilFail:
                    CoroutineService.StartCoroutine(LoadSceneAsync(6, LoadSceneMode.Additive, promise));
                    break;
                default:
                    promise.Reject(new Exception("Failed to load mini game scene, unknown type: " + miniGameType));
                    break;
            }
            return promise;
        }

        /// <summary>
        /// Unloads the same build index 6 that LoadMiniGame loads; an unknown type again gives a
        /// rejected promise.
        /// </summary>
        public IPromise UnloadMiniGame(MiniGameNameType miniGameType)
        {
            var promise = new Promise();
            switch (miniGameType)
            {
                case MiniGameNameType.EasterPickUntilFail:
                    CoroutineService.StartCoroutine(UnloadSceneAsync(6, promise));
                    break;
                default:
                    promise.Reject(new Exception("Failed to unload mini game scene, unknown type: " + miniGameType));
                    break;
            }
            return promise;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Yielding the AsyncOperation makes the coroutine wait until Unity completes the load, so
        /// the promise resolves only after the scene is in place.
        /// </summary>
        private IEnumerator LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode, Promise completedPromise)
        {
            AsyncOperation loadSceneOperation = SceneManager.LoadSceneAsync(sceneBuildIndex, mode);
            yield return loadSceneOperation;
            completedPromise.Resolve();
        }

        private IEnumerator UnloadSceneAsync(int sceneBuildIndex, Promise completedPromise)
        {
            AsyncOperation unloadSceneOperation = SceneManager.UnloadSceneAsync(sceneBuildIndex);
            yield return unloadSceneOperation;
            completedPromise.Resolve();
        }

        #endregion
    }
}
