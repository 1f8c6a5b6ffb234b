/*
 * Connects named animator states to plain actions. The constructor subscribes to every
 * AnimatorEventTrigger behaviour on the animator, and each state entry or exit they report is
 * matched by name against the given data, whose action then runs. Dispose removes those
 * subscriptions, and until then the controller keeps reacting.
 */
using System;
using JellyTools.Extensions;
using UnityEngine;

namespace Experiments.PirateKings.Animation
{
    /// <summary>
    /// Runs the enter and exit actions of the given states from the animator's event triggers,
    /// until disposed.
    /// </summary>
    public class AnimatorEventTriggersController : IDisposable
    {
        private readonly AnimatorEventTrigger[] _animatorEventTriggers;
        private readonly AnimatorEventTriggerData[] _animatorEventTriggerData;

        public AnimatorEventTriggersController(Animator animator, AnimatorEventTriggerData[] animatorEventTriggerData)
        {
            _animatorEventTriggerData = animatorEventTriggerData;
            // Only behaviours present when the controller is built are hooked; an animator without
            // any never calls back.
            _animatorEventTriggers = animator.GetBehaviours<AnimatorEventTrigger>();
            foreach (AnimatorEventTrigger animatorEventTrigger in _animatorEventTriggers)
            {
                animatorEventTrigger.StateEntered += OnStateEntered;
                animatorEventTrigger.StateExited += OnStateExited;
            }
        }

        public void Dispose()
        {
            foreach (AnimatorEventTrigger animatorEventTrigger in _animatorEventTriggers)
            {
                animatorEventTrigger.StateEntered -= OnStateEntered;
                animatorEventTrigger.StateExited -= OnStateExited;
            }
        }

        private void OnStateEntered(AnimatorStateInfo stateInfo)
        {
            foreach (AnimatorEventTriggerData data in _animatorEventTriggerData)
            {
                // Every matching entry runs, so two entries for the same state both fire; entries
                // with a null action are allowed.
                if (stateInfo.IsName(data.StateName))
                {
                    data.EnterTriggerAction.SafeInvoke();
                }
            }
        }

        private void OnStateExited(AnimatorStateInfo stateInfo)
        {
            foreach (AnimatorEventTriggerData data in _animatorEventTriggerData)
            {
                if (stateInfo.IsName(data.StateName))
                {
                    data.ExitTriggerAction.SafeInvoke();
                }
            }
        }
    }
}
