// Stand-in for the RSG promise library, which no registry serves: the members the game calls.
// Handlers run when the promise settles, or at once if it has; a rejection passes through Then to
// the next Catch, and a handler that throws rejects the promise that Then or Catch returned.
using System;
using System.Collections.Generic;

namespace RSG
{
    public enum PromiseState
    {
        Pending,
        Rejected,
        Resolved
    }

    public interface IPromise
    {
        IPromise Then(Action onResolved);
        IPromise Catch(Action<Exception> onRejected);
    }

    public interface IPromise<T>
    {
        IPromise Then(Action<T> onResolved);
        IPromise Catch(Action<Exception> onRejected);
    }

    /// <summary>
    /// What a promise with or without a value shares: its state, its rejection and its handlers.
    /// </summary>
    public abstract class PromiseBase
    {
        private readonly List<Action> _handlers = new List<Action>();
        private Exception _rejection;

        public PromiseState CurState { get; private set; }

        public void Reject(Exception exception)
        {
            Settle(PromiseState.Rejected, exception);
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            return Chain(() => { }, onRejected);
        }

        protected void Settle(PromiseState state, Exception rejection)
        {
            if (CurState != PromiseState.Pending)
            {
                throw new InvalidOperationException("The promise is already " + CurState);
            }
            CurState = state;
            _rejection = rejection;
            Action[] handlers = _handlers.ToArray();
            _handlers.Clear();
            foreach (Action handler in handlers)
            {
                handler();
            }
        }

        /// <summary>
        /// Runs one of the two actions once settled; the returned promise resolves after it, or
        /// rejects with what it throws. A missing rejection action passes the rejection on.
        /// </summary>
        protected IPromise Chain(Action onResolved, Action<Exception> onRejected)
        {
            Promise next = new Promise();
            Action handler = () =>
            {
                try
                {
                    if (CurState == PromiseState.Resolved)
                    {
                        onResolved();
                    }
                    else if (onRejected != null)
                    {
                        onRejected(_rejection);
                    }
                    else
                    {
                        next.Reject(_rejection);
                        return;
                    }
                }
                catch (Exception exception)
                {
                    next.Reject(exception);
                    return;
                }
                next.Resolve();
            };
            if (CurState == PromiseState.Pending)
            {
                _handlers.Add(handler);
            }
            else
            {
                handler();
            }
            return next;
        }
    }

    public class Promise : PromiseBase, IPromise
    {
        public void Resolve()
        {
            Settle(PromiseState.Resolved, null);
        }

        public IPromise Then(Action onResolved)
        {
            return Chain(onResolved, null);
        }
    }

    public class Promise<T> : PromiseBase, IPromise<T>
    {
        private T _value;

        public void Resolve(T value)
        {
            _value = value;
            Settle(PromiseState.Resolved, null);
        }

        public IPromise Then(Action<T> onResolved)
        {
            return Chain(() => onResolved(_value), null);
        }

        /// <summary>
        /// Resolves with the values in the given order once all resolve, at once for none, and
        /// rejects with the first rejection.
        /// </summary>
        public static IPromise<IEnumerable<T>> All(params IPromise<T>[] promises)
        {
            Promise<IEnumerable<T>> all = new Promise<IEnumerable<T>>();
            T[] values = new T[promises.Length];
            int remaining = promises.Length;
            if (remaining == 0)
            {
                all.Resolve(values);
            }
            for (int i = 0; i < promises.Length; i++)
            {
                int index = i;
                promises[i]
                    .Then(value =>
                    {
                        values[index] = value;
                        remaining--;
                        if (remaining == 0 && all.CurState == PromiseState.Pending)
                        {
                            all.Resolve(values);
                        }
                    })
                    .Catch(exception =>
                    {
                        if (all.CurState == PromiseState.Pending)
                        {
                            all.Reject(exception);
                        }
                    });
            }
            return all;
        }
    }
}
