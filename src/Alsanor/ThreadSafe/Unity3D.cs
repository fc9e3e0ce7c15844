using System.Threading;

namespace Alsanor.ThreadSafe
{
    /// <summary>
    /// Engine values that worker threads may read. Init must run on the main thread.
    /// </summary>
    public static class Unity3D
    {
        public static void Init()
        {
            Threads.MainThread = Thread.CurrentThread;
        }

        public static class Threads
        {
            public static Thread MainThread { get; internal set; }
        }

        /// <summary>
        /// Both folders are the player's persistent data folder, read from the engine on every use
        /// so a host that moves it is followed.
        /// </summary>
        public static class Paths
        {
            public static string ApplicationDataPath
            {
                get { return UnityEngine.Application.persistentDataPath; }
            }

            public static string PersistentDataPath
            {
                get { return UnityEngine.Application.persistentDataPath; }
            }
        }
    }
}
