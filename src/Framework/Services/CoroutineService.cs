/*
 * Lets code that is not a MonoBehaviour run coroutines on this component, including a call made
 * after a delay.
 */
using System;
using System.Collections;
using UnityEngine;

namespace PirateKings.Framework.Services
{
    /// <summary>
    /// Runs coroutines for classes that are not MonoBehaviours.
    /// </summary>
    public class CoroutineService : MonoBehaviour, ICoroutineService
    {
        #region ICoroutineService

        public void WaitFor(Action action, float seconds)
        {
            StartCoroutine(WaitForRoutine(action, seconds));
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Waits the given seconds and then calls action once; stopping this component's coroutines
        /// cancels the call.
        /// </summary>
        private IEnumerator WaitForRoutine(Action action, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }

        #endregion
    }
}
