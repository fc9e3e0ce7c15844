using System;
using System.Threading;

namespace Alsanor.ThreadSafe
{
    public static class Scheduler
    {
        /// <summary>
        /// Runs on a pool thread. An exception is logged, as Unity does for worker threads,
        /// instead of ending the process.
        /// </summary>
        public static void StartOnWorkerThread(Action action)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError("Scheduler worker action failed: " + e);
                }
            });
        }

        /// <summary>
        /// Always queued, even from the main thread; it runs on the next
        /// MainThreadComputationQueue update.
        /// </summary>
        public static void ExecuteOnMainThread(Action action)
        {
            MainThreadComputationQueue.Enqueue(action);
        }
    }
}
