// Stand-in for StrangeIoC (strange.extensions.injector.impl): InjectionBinder, type-keyed bindings with a cross-context fallback.
using System;
using strange.extensions.injector.api;
using strange.framework.impl;

namespace strange.extensions.injector.impl
{
    public class InjectionBinder : Binder, IInjectionBinder
    {
        private readonly Injector _injector;

        public InjectionBinder()
        {
            _injector = new Injector(this);
        }

        public IInjector injector { get { return _injector; } }

        public IInjectionBinder CrossContextBinder { get; set; }

        public IInjectionBinding Bind<T>()
        {
            return new InjectionBinding(this).Bind<T>();
        }

        public IInjectionBinding GetBinding(Type key)
        {
            var binding = GetRawBinding(key) as IInjectionBinding;
            if (binding == null && CrossContextBinder != null && CrossContextBinder != this)
            {
                binding = CrossContextBinder.GetBinding(key);
            }
            return binding;
        }

        /// <summary>
        /// Removes the key from this binder, or from the cross-context binder when only that one
        /// has it.
        /// </summary>
        public void Unbind<T>()
        {
            Unbind(typeof(T));
        }

        public void Unbind(Type key)
        {
            if (!RemoveKey(key))
            {
                var cross = CrossContextBinder as InjectionBinder;
                if (cross != null && cross != this)
                {
                    cross.RemoveKey(key);
                }
            }
        }

        public T GetInstance<T>()
        {
            return (T)GetInstance(typeof(T));
        }

        public object GetInstance(Type key)
        {
            var binding = GetBinding(key) as InjectionBinding;
            if (binding == null)
            {
                throw new InjectionException("No injection binding for " + key.FullName + ".");
            }
            return GetInstance(binding);
        }

        /// <summary>
        /// Instances are made and injected by the asking binder, so a cross-context singleton sees
        /// the bindings of the context that first asks for it.
        /// </summary>
        internal object GetInstance(InjectionBinding binding)
        {
            if (binding.hasValue)
            {
                if (!binding.valueInjected && binding.value != null)
                {
                    binding.valueInjected = true;
                    _injector.Inject(binding.value);
                }
                return binding.value;
            }

            var type = binding.concreteType ?? binding.keys[0];
            if (type.IsAbstract || type.IsInterface)
            {
                throw new InjectionException("Cannot create " + type.FullName + " for " + binding +
                    ": it is not a concrete class. Bind it with To<T>() or To(instance).");
            }
            object instance;
            try
            {
                // Only a constructor with no parameters, public or not, is used here, and no
                // constructor argument is ever injected. StrangeIoC differs: it fills a
                // constructor's parameters from the bindings, using the constructor marked
                // [Construct] or else the shortest one.
                instance = Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException e)
            {
                throw new InjectionException("Cannot create " + type.FullName + ": it has no parameterless constructor.", e);
            }

            if (binding.isSingleton)
            {
                // Stored before injection so a dependency asking for it back gets this instance.
                binding.value = instance;
                binding.hasValue = true;
                binding.valueInjected = true;
                try
                {
                    _injector.Inject(instance);
                }
                catch
                {
                    binding.value = null;
                    binding.hasValue = false;
                    binding.valueInjected = false;
                    throw;
                }
                return instance;
            }
            return _injector.Inject(instance);
        }

        internal void MoveToCrossContext(InjectionBinding binding)
        {
            if (binding.isCrossContext)
            {
                return;
            }
            var cross = CrossContextBinder as InjectionBinder;
            if (cross == null)
            {
                throw new InjectionException("CrossContext() on " + binding +
                    ": this binder belongs to no context with a cross-context binder.");
            }
            foreach (var key in binding.keys)
            {
                RemoveKey(key, binding);
                cross.Register(key, binding);
            }
            binding.owner = cross;
            binding.isCrossContext = true;
        }
    }
}
