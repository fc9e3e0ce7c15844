using System;
using System.Collections.Generic;

namespace calmefen.Base
{
    public delegate void EventCallBack(object sender, BaseEventArg arg);

    /// <summary>
    /// Type-keyed event bus. Handlers are grouped by owner so that an owner can drop all of its
    /// handlers at once, and an invoke calls the handlers of the argument's exact type in the
    /// order they were added.
    /// </summary>
    public static class EventManager
    {
        class Listener
        {
            public object owner;
            public EventCallBack callBack;
            public bool isOnce;
            public bool isRemoved;
        }

        static Dictionary<Type, List<Listener>> _mapListeners = new Dictionary<Type, List<Listener>>();

        /// <summary>
        /// A handler added with isOnce is removed right before its first call.
        /// </summary>
        public static void AddEvent<T>(object owner, EventCallBack callBack, bool isOnce = false) where T : BaseEventArg
        {
            if (callBack == null)
            {
                Log.Error("EventManager AddEvent error: call back is null, event=" + typeof(T).Name);
                return;
            }
            List<Listener> listeners;
            if (!_mapListeners.TryGetValue(typeof(T), out listeners))
            {
                listeners = new List<Listener>();
                _mapListeners.Add(typeof(T), listeners);
            }
            listeners.Add(new Listener() { owner = owner, callBack = callBack, isOnce = isOnce });
        }

        public static bool HasEventID<T>() where T : BaseEventArg
        {
            List<Listener> listeners;
            return _mapListeners.TryGetValue(typeof(T), out listeners) && listeners.Count > 0;
        }

        public static void InvokeEvent(BaseEventArg arg)
        {
            InvokeEvent(null, arg);
        }

        /// <summary>
        /// Handlers run synchronously on a snapshot of the list, so adding or removing handlers
        /// from inside a handler does not disturb this invoke; a handler removed meanwhile is
        /// skipped. An exception in one handler is logged and the others still run.
        /// </summary>
        public static void InvokeEvent(object sender, BaseEventArg arg)
        {
            if (arg == null)
            {
                Log.Error("EventManager InvokeEvent error: argument is null");
                return;
            }
            List<Listener> listeners;
            if (!_mapListeners.TryGetValue(arg.GetType(), out listeners) || listeners.Count == 0)
            {
                return;
            }
            Listener[] snapshot = listeners.ToArray();
            for (int i = 0; i < snapshot.Length; ++i)
            {
                Listener listener = snapshot[i];
                if (listener.isRemoved)
                {
                    continue;
                }
                if (listener.isOnce)
                {
                    RemoveListener(listeners, listener);
                }
                try
                {
                    listener.callBack(sender, arg);
                }
                catch (Exception e)
                {
                    Log.Error("EventManager InvokeEvent exception: event=" + arg.GetType().Name + " e=" + e);
                }
            }
        }

        /// <summary>
        /// Without a call back every handler of this owner for T is removed.
        /// </summary>
        public static void RemoveEvent<T>(object owner, EventCallBack callBack = null) where T : BaseEventArg
        {
            List<Listener> listeners;
            if (!_mapListeners.TryGetValue(typeof(T), out listeners))
            {
                return;
            }
            for (int i = listeners.Count - 1; i >= 0; --i)
            {
                Listener listener = listeners[i];
                if (ReferenceEquals(listener.owner, owner) && (callBack == null || listener.callBack == callBack))
                {
                    RemoveListener(listeners, listener);
                }
            }
        }

        public static void RemoveAllEvent(object owner)
        {
            foreach (var listeners in _mapListeners.Values)
            {
                for (int i = listeners.Count - 1; i >= 0; --i)
                {
                    if (ReferenceEquals(listeners[i].owner, owner))
                    {
                        RemoveListener(listeners, listeners[i]);
                    }
                }
            }
        }

        static void RemoveListener(List<Listener> listeners, Listener listener)
        {
            listener.isRemoved = true;
            listeners.Remove(listener);
        }
    }
}
