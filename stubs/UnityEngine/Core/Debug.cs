// Stand-in for UnityEngine (CoreModule): Debug, logging to the console (and to Engine.logListener).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild
        {
            // Always false in this stub, unlike Unity, where the editor and development builds
            // report true.
            get { return false; }
        }

        public static void Log(object message)
        {
            Engine.Write(LogType.Log, Text(message));
        }

        public static void LogWarning(object message)
        {
            Engine.Write(LogType.Warning, Text(message));
        }

        public static void LogError(object message)
        {
            Engine.Write(LogType.Error, Text(message));
        }

        public static void LogException(Exception exception)
        {
            Engine.Write(LogType.Exception, exception.ToString());
        }

        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }
}
