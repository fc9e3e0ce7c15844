// Stand-in for StrangeIoC (strange.extensions.context.api): ICrossContextCapable, a context that shares cross-context bindings.
using strange.extensions.injector.api;

namespace strange.extensions.context.api
{
    public interface ICrossContextCapable
    {
        IInjectionBinder injectionBinder { get; set; }

        /// <summary>
        /// Gives the child context this context's cross-context binder.
        /// </summary>
        void AssignCrossContext(ICrossContextCapable childContext);
    }
}
