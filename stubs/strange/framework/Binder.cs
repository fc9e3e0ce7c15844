// Stand-in for StrangeIoC (strange.framework.impl): the key -> binding table shared by the binders.
using System;
using System.Collections.Generic;
using strange.framework.api;

namespace strange.framework.impl
{
    public abstract class Binding
    {
        public bool isWeak { get; private set; }

        protected void MarkWeak()
        {
            isWeak = true;
        }
    }

    public abstract class Binder : IBinder
    {
        private readonly Dictionary<object, Binding> _bindings = new Dictionary<object, Binding>();

        protected Binding GetRawBinding(object key)
        {
            Binding binding;
            _bindings.TryGetValue(key, out binding);
            return binding;
        }

        /// <summary>
        /// A key already bound elsewhere may only be taken over when that binding is weak.
        /// </summary>
        protected internal void Register(object key, Binding binding)
        {
            Binding existing;
            if (_bindings.TryGetValue(key, out existing) && existing != binding && !existing.isWeak)
            {
                throw new InvalidOperationException(GetType().Name + ": " + KeyName(key) +
                    " is already bound. Mark the first binding Weak() to allow rebinding, or Unbind it first.");
            }
            _bindings[key] = binding;
        }

        /// <summary>
        /// Removes the key; with a binding given, only while the key still maps to it.
        /// </summary>
        protected internal bool RemoveKey(object key, Binding binding = null)
        {
            Binding existing;
            if (!_bindings.TryGetValue(key, out existing) || (binding != null && existing != binding))
            {
                return false;
            }
            return _bindings.Remove(key);
        }

        protected static string KeyName(object key)
        {
            var type = key as Type;
            return type != null ? type.FullName : key.ToString();
        }
    }
}
