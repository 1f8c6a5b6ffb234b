/*
 * Shows the current balance and the total reward at the end of the bonus round, and reports its
 * claim click and the end of its hide animation. Awake links the exit of the animator's HideState
 * to OnHideAnimationEnd through an AnimatorEventTriggersController, and OnDestroy disposes that
 * controller. PlayHideAnimation only sets the trigger; PopupHidden follows later, when the
 * animator leaves HideState.
 */
using System;
using System.Linq;
using Experiments.PirateKings.Animation;
using JellyTools.Extensions;
using PirateKings.Framework.DataTypes.MiniGames.PickUntilFail;
using UnityEngine;
using UnityEngine.UI;

namespace PirateKings.Assets.Scripts.Framework.Views.Popups
{
    /// <summary>
    /// The popup that ends the bonus round with its total reward. PopupHidden is raised when its
    /// hide state exits.
    /// </summary>
    public class EasterMiniGameEndPopupView : MonoBehaviour
    {
        #region Constants

        /// <summary>
        /// Both names must match the trigger and the state in the animator's controller:
        /// PlayHideAnimation sets the first and the event controller watches the second.
        /// </summary>
        private const string HIDE_TRIGGER_NAME = "Hide";
        private const string HIDE_STATE = "HideState";

        #endregion

        #region Serialized fields

        [SerializeField] private Animator _animator;
        [SerializeField] private Text _balanceText;
        [SerializeField] private Text _rewardText;

        #endregion

        private AnimatorEventTriggersController _animatorEventController;

        public event Action ButtonClicked;
        public event Action PopupHidden;

        #region Monobehaviour

        protected void Awake()
        {
            // Only the exit of HideState has an action; entering it does nothing.
            var animatorEventTriggerData = new[]
                                           {
                                               new AnimatorEventTriggerData(HIDE_STATE,
                                                                            enterTriggerAction: null,
                                                                            exitTriggerAction: OnHideAnimationEnd)
                                           };
            // _animator must already be set when Awake runs, since the controller reads its
            // behaviours here.
            _animatorEventController = new AnimatorEventTriggersController(_animator, animatorEventTriggerData);
        }

        protected void OnDestroy()
        {
            // Disposing unhooks the view's handlers from the animator's triggers; the null check
            // covers a view whose Awake never ran.
            if (_animatorEventController != null)
            {
                _animatorEventController.Dispose();
            }
        }

        #endregion

        #region Public methods

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Init(long currentCashBalance, MiniGamePickUntilFailData data)
        {
            _balanceText.text = currentCashBalance.ToString();
            // Rewards of 1000, 2500 and 4000 show 7500, and an empty list shows 0.
            _rewardText.text = data.Rewards.Sum().ToString();
        }

        /// <summary>
        /// The claim button's click.
        /// </summary>
        public void OnButtonClicked()
        {
            ButtonClicked.SafeInvoke();
        }

        public void PlayHideAnimation()
        {
            _animator.SetTrigger(HIDE_TRIGGER_NAME);
        }

        #endregion

        #region Private methods

        private void OnHideAnimationEnd()
        {
            PopupHidden.SafeInvoke();
        }

        #endregion
    }
}
