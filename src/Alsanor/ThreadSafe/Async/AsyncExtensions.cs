namespace Alsanor.ThreadSafe.Async
{
    public static class AsyncExtensions
    {
        /// <summary>
        /// Queues the computation for the next MainThreadComputationQueue update; the result is
        /// dropped.
        /// </summary>
        public static void StartOnMainThread<T>(this Alsanor.Lambda.Control.Concurrent.Async<T> async)
        {
            MainThreadComputationQueue.Enqueue(() => async());
        }
    }
}
