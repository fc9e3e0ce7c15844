// Stand-in for StrangeIoC (strange.extensions.injector.impl): InjectionBinding, what one or more type keys resolve to.
using System;
using System.Collections.Generic;
using strange.extensions.injector.api;
using strange.framework.impl;

namespace strange.extensions.injector.impl
{
    public class InjectionBinding : Binding, IInjectionBinding
    {
        private readonly List<Type> _keys = new List<Type>();

        public InjectionBinding(InjectionBinder binder)
        {
            owner = binder;
        }

        internal InjectionBinder owner { get; set; }

        internal IList<Type> keys { get { return _keys; } }

        internal Type concreteType { get; private set; }

        internal object value { get; set; }

        internal bool hasValue { get; set; }

        internal bool valueInjected { get; set; }

        public bool isSingleton { get; private set; }

        public bool isCrossContext { get; internal set; }

        public IInjectionBinding Bind<T>()
        {
            _keys.Add(typeof(T));
            owner.Register(typeof(T), this);
            return this;
        }

        public IInjectionBinding To<T>()
        {
            concreteType = typeof(T);
            value = null;
            hasValue = false;
            return this;
        }

        public IInjectionBinding To(object o)
        {
            return ToValue(o);
        }

        public IInjectionBinding ToValue(object o)
        {
            value = o;
            hasValue = true;
            valueInjected = false;
            return this;
        }

        public IInjectionBinding ToSingleton()
        {
            isSingleton = true;
            return this;
        }

        public IInjectionBinding CrossContext()
        {
            owner.MoveToCrossContext(this);
            return this;
        }

        public IInjectionBinding Weak()
        {
            MarkWeak();
            return this;
        }

        public override string ToString()
        {
            return "InjectionBinding(" + string.Join(", ", _keys) + " -> " +
                (hasValue ? value : concreteType ?? (_keys.Count > 0 ? _keys[0] : null)) + ")";
        }
    }
}
