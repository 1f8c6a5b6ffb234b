// Stand-in for the StrangeIoC injection framework, which no registry serves: the two attributes
// the game marks its injections with, and the signal. GameBootstrap injects by hand.
using System;
using System.Collections.Generic;

[AttributeUsage(AttributeTargets.Property)]
public class Inject : Attribute
{
}

[AttributeUsage(AttributeTargets.Method)]
public class PostConstruct : Attribute
{
}

namespace strange.extensions.signal.impl
{
    public class Signal
    {
        private readonly List<Action> _listeners = new List<Action>();

        /// <summary>
        /// A listener is added once, however often it is passed.
        /// </summary>
        public void AddListener(Action callback)
        {
            if (!_listeners.Contains(callback))
            {
                _listeners.Add(callback);
            }
        }

        public void RemoveListener(Action callback)
        {
            _listeners.Remove(callback);
        }

        public void Dispatch()
        {
            foreach (Action listener in _listeners.ToArray())
            {
                listener();
            }
        }
    }
}
