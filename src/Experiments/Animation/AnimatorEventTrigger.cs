using System;
using JellyTools.Extensions;
using UnityEngine;

namespace Experiments.PirateKings.Animation
{
    /// <summary>
    /// Sits on the animator's states and raises an event as each is entered or exited.
    /// </summary>
    public class AnimatorEventTrigger : StateMachineBehaviour
    {
        public event Action<AnimatorStateInfo> StateEntered;
        public event Action<AnimatorStateInfo> StateExited;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            StateEntered.SafeInvoke(stateInfo);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            StateExited.SafeInvoke(stateInfo);
        }
    }
}
