/*
 * Runs coroutines and delayed actions for classes that cannot start them.
 */
using System;
using System.Collections;
using UnityEngine;

namespace PirateKings.Framework.Services
{
    public interface ICoroutineService
    {
        Coroutine StartCoroutine(IEnumerator routine);
        void WaitFor(Action action, float seconds);
    }
}
