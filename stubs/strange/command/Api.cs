// Stand-in for StrangeIoC (strange.extensions.command.api): command binder and command binding interfaces.
using strange.extensions.signal.api;
using strange.framework.api;

namespace strange.extensions.command.api
{
    public interface ICommandBinder : IBinder
    {
        /// <summary>
        /// Binds the signal type T; its commands run on every dispatch of the injected instance.
        /// </summary>
        ICommandBinding Bind<T>();

        /// <summary>
        /// Takes a signal type or a signal instance.
        /// </summary>
        void Unbind(object key);

        /// <summary>
        /// The listener the binder adds to each bound signal.
        /// </summary>
        void ReactTo(IBaseSignal signal, object[] args);
    }

    public interface ICommandBinding
    {
        /// <summary>
        /// Appends a command; the commands of a binding run in this order.
        /// </summary>
        ICommandBinding To<T>();

        /// <summary>
        /// Keeps the command instances for reuse, fields included.
        /// </summary>
        ICommandBinding Pooled();

        ICommandBinding Weak();
    }
}
