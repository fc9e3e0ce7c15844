// Stand-in for StrangeIoC (strange.extensions.signal.impl): BaseSignal, the ordered listener list behind every signal.
using System;
using System.Collections.Generic;
using strange.extensions.signal.api;

namespace strange.extensions.signal.impl
{
    public class BaseSignal : IBaseSignal
    {
        private readonly List<Delegate> _listeners = new List<Delegate>();

        /// <summary>
        /// Listeners run in the order they were added; one added or removed during a dispatch
        /// counts from the next dispatch on.
        /// </summary>
        public void Dispatch(object[] args)
        {
            if (_listeners.Count == 0)
            {
                return;
            }
            foreach (var listener in _listeners.ToArray())
            {
                var untyped = listener as Action<IBaseSignal, object[]>;
                if (untyped != null)
                {
                    untyped(this, args);
                }
                else
                {
                    Invoke(listener, args);
                }
            }
        }

        public void AddListener(Action<IBaseSignal, object[]> callback)
        {
            AddDelegate(callback);
        }

        public void RemoveListener(Action<IBaseSignal, object[]> callback)
        {
            RemoveDelegate(callback);
        }

        public virtual List<Type> GetTypes()
        {
            return new List<Type>();
        }

        /// <summary>
        /// Calls a typed listener of the subclass with the payload.
        /// </summary>
        protected virtual void Invoke(Delegate listener, object[] args)
        {
            listener.DynamicInvoke(args);
        }

        /// <summary>
        /// A listener already present is not added twice.
        /// </summary>
        protected void AddDelegate(Delegate callback)
        {
            if (callback != null && !_listeners.Contains(callback))
            {
                _listeners.Add(callback);
            }
        }

        protected void RemoveDelegate(Delegate callback)
        {
            _listeners.Remove(callback);
        }
    }
}
