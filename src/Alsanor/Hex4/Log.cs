namespace Alsanor.Hex4
{
    /// <summary>
    /// The game's log. Unlike calmefen.Log it always writes Info; the asserts return their
    /// condition so callers can branch on it.
    /// </summary>
    public class Log : calmefen.Log
    {
        public new static void Info(string message, string context = null)
        {
            UnityEngine.Debug.Log(Compose(message, context));
        }

        public static void Debug(string message)
        {
            UnityEngine.Debug.Log(message);
        }

        public static void InfoFormat(string format, params object[] args)
        {
            UnityEngine.Debug.Log(string.Format(format, args));
        }

        /// <summary>
        /// Logs an error marked fatal when the condition is false; the caller decides how to go on.
        /// </summary>
        public static bool AssertFatal(bool condition, string message)
        {
            if (!condition)
            {
                Error("FATAL: " + message);
            }
            return condition;
        }

        public static bool AssertWarning(bool condition, string message)
        {
            if (!condition)
            {
                Warning(message);
            }
            return condition;
        }
    }
}
