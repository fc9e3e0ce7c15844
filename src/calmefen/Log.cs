// Global-namespace files import both calmefen and Alsanor.Hex4, each with its own Log; this alias
// makes a bare Log there mean calmefen.Log instead of being ambiguous.
global using Log = calmefen.Log;

using calmefen.Base;

namespace calmefen
{
    /// <summary>
    /// Writes to the Unity console. Info is written only while GlobalParams.OpenDebugLog is on;
    /// warnings and errors always are. A non-empty context is added on a second line.
    /// </summary>
    public class Log
    {
        public static void Info(string message, string context = null)
        {
            if (!GlobalParams.OpenDebugLog)
            {
                return;
            }
            UnityEngine.Debug.Log(Compose(message, context));
        }

        public static void Warning(string message, string context = null)
        {
            UnityEngine.Debug.LogWarning(Compose(message, context));
        }

        public static void Error(string message, string context = null)
        {
            UnityEngine.Debug.LogError(Compose(message, context));
        }

        /// <summary>
        /// Returns the condition, and logs the message as an error when it is false.
        /// </summary>
        public static bool Assert(bool condition, string message, string context = null)
        {
            if (!condition)
            {
                Error(message, context);
            }
            return condition;
        }

        protected static string Compose(string message, string context)
        {
            return string.IsNullOrEmpty(context) ? message : message + "\n" + context;
        }
    }
}
