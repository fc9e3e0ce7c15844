// Stand-in for StrangeIoC (strange.extensions.injector.api): injection binder, binding and injector interfaces.
using System;
using strange.framework.api;

namespace strange.extensions.injector.api
{
    public interface IInjectionBinder : IInstanceProvider, IBinder
    {
        IInjector injector { get; }

        /// <summary>
        /// The binder shared by all contexts; asked when this one has no binding for a key.
        /// </summary>
        IInjectionBinder CrossContextBinder { get; set; }

        IInjectionBinding Bind<T>();

        /// <summary>
        /// The binding for the key here or in the cross-context binder; null when there is none.
        /// </summary>
        IInjectionBinding GetBinding(Type key);

        void Unbind<T>();
    }

    public interface IInjectionBinding
    {
        /// <summary>
        /// Adds another key served by this same binding.
        /// </summary>
        IInjectionBinding Bind<T>();

        /// <summary>
        /// Serves instances of class T (a new one per request unless ToSingleton).
        /// </summary>
        IInjectionBinding To<T>();

        /// <summary>
        /// Serves this one instance; it is injected the first time it is handed out.
        /// </summary>
        IInjectionBinding To(object value);

        IInjectionBinding ToValue(object value);

        IInjectionBinding ToSingleton();

        IInjectionBinding CrossContext();

        IInjectionBinding Weak();
    }

    public interface IInjector
    {
        object Inject(object target);

        void Uninject(object target);
    }
}
