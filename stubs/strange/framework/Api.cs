// Stand-in for StrangeIoC (strange.framework.api): binder and instance provider interfaces.

namespace strange.framework.api
{
    /// <summary>
    /// Something that maps keys to bindings (binders, contexts).
    /// </summary>
    public interface IBinder
    {
    }

    public interface IInstanceProvider
    {
        T GetInstance<T>();
    }
}
