namespace Alsanor.Lambda.Control.Concurrent
{
    /// <summary>
    /// A deferred computation; see Alsanor.ThreadSafe.Async for where it runs.
    /// </summary>
    public delegate T Async<T>();
}
