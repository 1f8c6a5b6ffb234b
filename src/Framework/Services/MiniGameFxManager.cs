/*
 * Drives the animations, sounds and popups around the pick-until-fail mini game and returns each
 * one as a promise that settles when it finishes. Animation methods fire an Animator trigger,
 * store a new Promise in a field and return it. Awake builds two AnimatorEventTriggersController
 * instances that call private handlers when named animator states exit, and those handlers resolve
 * the stored promise. Popups follow the same pattern through view events, the blast effect
 * resolves after a timed wait, and the controllers are disposed in OnDestroy.
 */
using System;
using RSG;
using UnityEngine;

using PirateKings.Assets.Scripts.Framework.Views.Popups;
using PirateKings.Framework.DataTypes.MiniGames.PickUntilFail;
using PirateKings.Framework.Signals.MiniGames;
using PirateKings.Utils;
using Experiments.PirateKings.Animation;

using JellyTools;
using PirateKings;

namespace PirateKings.Framework.Services
{
    public class MiniGameFxManager : MonoBehaviour, IMiniGameFxManager
    {
        #region Constants

        /// <summary>
        /// Trigger names must match parameters in the animator controllers; if a name does not
        /// match, the animation never starts and its promise stays pending.
        /// </summary>
        private const string START_MINI_GAME_TRIGGER_NAME = "StartMiniGame";
        private const string TEASER_MINI_GAME_TRIGGER_NAME = "TeaseMiniGame";
        private const string COVER_LEAVES_TRIGGER_NAME = "CoverLeaves";
        private const string UNCOVER_LEAVES_TRIGGER_NAME = "UncoverLeaves";
        /// <summary>
        /// Used with Animator.Play for the instant cover; the four state names after it are the
        /// states whose exits the event controllers watch.
        /// </summary>
        private const string LEAVES_COVERED_STATE = "Leaves Covered";
        private const string ENTER_MINI_GAME_STATE = "EnterMiniGameState";
        private const string TEASER_STATE = "TeaserState";
        private const string COVER_LEAVES_STATE = "CoverLeavesState";
        private const string UNCOVER_LEAVES_STATE = "UncoverLeavesState";

        #endregion

        #region Serialized fields

        [SerializeField] private Animator _leavesAnimator;
        [SerializeField] private Animator _enterMiniGameAnimator;
        [SerializeField] private Camera _blastCamera;
        [SerializeField] private ParticleSystem _blastParticleSystem;
        /// <summary>
        /// Seconds PlayBlast waits before it stops the particles and resolves; the inspector limits
        /// the value to 0.01–5.
        /// </summary>
        [SerializeField, Range(0.01f, 5)] private float _blastAnimationTime;
        [SerializeField] private EasterMiniGameStartPopupView _startMiniGamePopupView;
        [SerializeField] private EasterMiniGameEndPopupView _endMiniGamePopupView;

        #endregion

        #region Injects

        /// <summary>
        /// Dispatched each time the end popup's claim button is clicked, until the popup finishes
        /// hiding.
        /// </summary>
        [Inject] public ClaimMiniGamePickUntilFailSignal ClaimMiniGamePickUntilFailSignal { get; set; }

        #endregion

        #region AnimatorEventControllers

        private AnimatorEventTriggersController _enterMiniGameAnimatorEventController;
        private AnimatorEventTriggersController _leavesAnimatorEventController;

        #endregion

        #region Promises

        /// <summary>
        /// Each promise is replaced by the method that starts its animation or popup and is
        /// resolved by the matching handler below.
        /// </summary>
        private Promise _teaserAnimationEnd;
        private Promise _enterMiniGameAnimationEnd;
        private Promise _coverLeavesAnimationEnd;
        private Promise _uncoverLeavesAnimationEnd;

        private Promise _startMiniGamePopupClosedPromise;
        private Promise _endMiniGamePopupClosedPromise;

        #endregion

        #region Monobehaviour

        /// <summary>
        /// The exit callbacks are registered once here; without them none of the animation promises
        /// would ever resolve.
        /// </summary>
        protected void Awake()
        {
            SetupEnterMiniGameAnimatorEvents();
            SetupLeavesAnimatorEvents();
        }

        #endregion

        #region IMiniGameFxManager

        /// <summary>
        /// Replaces any earlier teaser promise, so only the latest caller's promise is resolved
        /// when TeaserState exits on the enter-mini-game animator.
        /// </summary>
        public IPromise PlayTeaserAnimation()
        {
            _teaserAnimationEnd = new Promise();
            _enterMiniGameAnimator.SetTrigger(TEASER_MINI_GAME_TRIGGER_NAME);
            return _teaserAnimationEnd;
        }

        public IPromise PlayEnterMiniGameAnimation()
        {
            _enterMiniGameAnimationEnd = new Promise();
            _enterMiniGameAnimator.SetTrigger(START_MINI_GAME_TRIGGER_NAME);
            return _enterMiniGameAnimationEnd;
        }

        /// <summary>
        /// The leaves-open sound starts together with the trigger, not when the animation ends; the
        /// promise resolves when CoverLeavesState exits.
        /// </summary>
        public IPromise PlayCoverLeavesAnimation()
        {
            _coverLeavesAnimationEnd = new Promise();
            _leavesAnimator.SetTrigger(COVER_LEAVES_TRIGGER_NAME);
            JellySingletonHolder<AudioManager, AudioManager>.Instance.PlayFX(AudioManager.SoundFXType.EasterMiniGameLeavesOpen);
            return _coverLeavesAnimationEnd;
        }

        public IPromise PlayUncoverLeavesAnimation()
        {
            _uncoverLeavesAnimationEnd = new Promise();
            _leavesAnimator.SetTrigger(UNCOVER_LEAVES_TRIGGER_NAME);
            JellySingletonHolder<AudioManager, AudioManager>.Instance.PlayFX(AudioManager.SoundFXType.EasterMiniGameLeavesClose);
            return _uncoverLeavesAnimationEnd;
        }

        /// <summary>
        /// Jumps straight to the covered state with Animator.Play instead of the trigger, plays no
        /// sound and returns nothing to wait on.
        /// </summary>
        public void CoverLeavesInstantly()
        {
            _leavesAnimator.Play(LEAVES_COVERED_STATE);
        }

        /// <summary>
        /// Ends by time instead of an animator event: particles and the explosion sound start now,
        /// and the callback given to WaitFor with _blastAnimationTime stops the particles and
        /// resolves a promise local to this call, so overlapping blasts each get their own promise.
        /// </summary>
        public IPromise PlayBlast()
        {
            var promise = new Promise();
            ICoroutineService coroutineService = JellyServiceLocator.CoroutineService;
            _blastParticleSystem.Play();
            JellySingletonHolder<AudioManager, AudioManager>.Instance.PlayFX(AudioManager.SoundFXType.EasterMiniGameBombExplosion);
            coroutineService.WaitFor(() =>
                                     {
                                         _blastParticleSystem.Stop();
                                         promise.Resolve();
                                     }, _blastAnimationTime);
            return promise;
        }

        /// <summary>
        /// Shows or hides the whole camera GameObject used for the blast.
        /// </summary>
        public void SetTeaserCameraEnabled(bool isEnabled)
        {
            _blastCamera.gameObject.SetActive(isEnabled);
        }

        /// <summary>
        /// Removing the handler before adding it keeps exactly one subscription even if the popup
        /// is shown again; the first click resolves the promise and unsubscribes.
        /// </summary>
        public IPromise ShowMiniGameStartPopup()
        {
            _startMiniGamePopupClosedPromise = new Promise();
            _startMiniGamePopupView.ButtonClicked -= OnStartMiniGamePopupClosed;
            _startMiniGamePopupView.ButtonClicked += OnStartMiniGamePopupClosed;
            _startMiniGamePopupView.Show();
            return _startMiniGamePopupClosedPromise;
        }

        /// <summary>
        /// Both events use the same remove-then-add pattern, and Show runs before Init receives the
        /// balance and data. A click only dispatches the claim signal; closing is driven separately
        /// through PlayMiniGameEndPopupClaimAnimation.
        /// </summary>
        public void ShowMiniGameEndPopup(long currentCashBalance, MiniGamePickUntilFailData data)
        {
            _endMiniGamePopupView.ButtonClicked -= OnEndMiniGameClaimButtonClicked;
            _endMiniGamePopupView.ButtonClicked += OnEndMiniGameClaimButtonClicked;
            _endMiniGamePopupView.PopupHidden -= OnEndMiniGamePopupClosed;
            _endMiniGamePopupView.PopupHidden += OnEndMiniGamePopupClosed;
            _endMiniGamePopupView.Show();
            _endMiniGamePopupView.Init(currentCashBalance, data);
        }

        /// <summary>
        /// Creates the promise that OnEndMiniGamePopupClosed resolves when the view raises
        /// PopupHidden, then starts the hide animation; ShowMiniGameEndPopup must run first so the
        /// hide handler is subscribed.
        /// </summary>
        public IPromise PlayMiniGameEndPopupClaimAnimation()
        {
            _endMiniGamePopupClosedPromise = new Promise();
            _endMiniGamePopupView.PlayHideAnimation();
            return _endMiniGamePopupClosedPromise;
        }

        /// <summary>
        /// Hides the end popup directly and switches music back to the main theme without settling
        /// the claim promise.
        /// </summary>
        public void HideMiniGameEndPopup()
        {
            _endMiniGamePopupView.Hide();
            JellySingletonHolder<AudioManager, AudioManager>.Instance.ChangeMusicToMainTheme();
        }

        #endregion

        #region Private methods

        private void SetupLeavesAnimatorEvents()
        {
            // Only exit actions are set: each entry maps a state name to the handler that resolves
            // its promise when the animator leaves that state.
            var animatorEventTriggerData = new[]
                                           {
                                               new AnimatorEventTriggerData(COVER_LEAVES_STATE,
                                                                            enterTriggerAction: null,
                                                                            exitTriggerAction: OnCoverLeavesAnimationEnd),
                                               new AnimatorEventTriggerData(UNCOVER_LEAVES_STATE,
                                                                            enterTriggerAction: null,
                                                                            exitTriggerAction: OnUncoverLeavesAnimationEnd)
                                           };

            _leavesAnimatorEventController = new AnimatorEventTriggersController(_leavesAnimator, animatorEventTriggerData);
        }

        private void SetupEnterMiniGameAnimatorEvents()
        {
            var animatorEventTriggerData = new[]
                                           {
                                               new AnimatorEventTriggerData(TEASER_STATE,
                                                                            enterTriggerAction: null,
                                                                            exitTriggerAction: OnTeaserAnimationEnd),
                                               new AnimatorEventTriggerData(ENTER_MINI_GAME_STATE,
                                                                            enterTriggerAction: null,
                                                                            exitTriggerAction: OnEnterMiniGameAnimationEnd)
                                           };

            _enterMiniGameAnimatorEventController = new AnimatorEventTriggersController(_enterMiniGameAnimator, animatorEventTriggerData);
        }

        /// <summary>
        /// The pending check turns any further exit of this state into a no-op once the current
        /// promise has settled.
        /// </summary>
        private void OnTeaserAnimationEnd()
        {
            if (!_teaserAnimationEnd.IsPending())
                return;

            _teaserAnimationEnd.Resolve();
        }

        private void OnEnterMiniGameAnimationEnd()
        {
            if (!_enterMiniGameAnimationEnd.IsPending())
                return;

            _enterMiniGameAnimationEnd.Resolve();
        }

        /// <summary>
        /// Unsubscribes the claim handler, so clicks after the hide no longer dispatch the claim
        /// signal; PopupHidden stays subscribed and is re-added without duplication on the next
        /// show.
        /// </summary>
        private void OnEndMiniGamePopupClosed()
        {
            if (!_endMiniGamePopupClosedPromise.IsPending()) 
                return;

            _endMiniGamePopupView.ButtonClicked -= OnEndMiniGameClaimButtonClicked;
            _endMiniGamePopupClosedPromise.Resolve();
        }

        private void OnEndMiniGameClaimButtonClicked()
        {
            ClaimMiniGamePickUntilFailSignal.Dispatch();
        }

        private void OnUncoverLeavesAnimationEnd()
        {
            if (!_uncoverLeavesAnimationEnd.IsPending())
                return;

            _uncoverLeavesAnimationEnd.Resolve();
        }

        private void OnCoverLeavesAnimationEnd()
        {
            if (!_coverLeavesAnimationEnd.IsPending())
                return;

            _coverLeavesAnimationEnd.Resolve();
        }

        /// <summary>
        /// The first click after Show resolves the promise and drops the click handler; the pending
        /// check makes later calls do nothing.
        /// </summary>
        private void HideMiniGameStartPopup()
        {
            if (!_startMiniGamePopupClosedPromise.IsPending())
                return;

            _startMiniGamePopupView.ButtonClicked -= OnStartMiniGamePopupClosed;
            _startMiniGamePopupClosedPromise.Resolve();
        }

        private void OnStartMiniGamePopupClosed()
        {
            HideMiniGameStartPopup();
        }

        #endregion

        #region Destroying

        /// <summary>
        /// Disposing the controllers releases their hold on the animators when this component is
        /// destroyed; the null checks cover controllers that were never created.
        /// </summary>
        protected void OnDestroy()
        {
            DisposeOfAnimatorEventControllers();
        }

        private void DisposeOfAnimatorEventControllers()
        {
            if (_enterMiniGameAnimatorEventController != null)
            {
                _enterMiniGameAnimatorEventController.Dispose();
            }

            if (_leavesAnimatorEventController != null)
            {
                _leavesAnimatorEventController.Dispose();
            }
        }

        #endregion
    }
}
