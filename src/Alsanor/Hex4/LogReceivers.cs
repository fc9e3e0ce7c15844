/*
 * Routes log messages. TrackingLogReceiver forwards SDK messages to the game's Log by severity.
 * UnityLogHandler writes messages to the Unity console when its static flag allows.
 */
using Dradeto.Alsanor.SDK.Logging;
using UnityEngine;
using System.Text.RegularExpressions;
using System;

namespace Alsanor.Hex4
{
    public class TrackingLogReceiver
    {
        public static void Log(string message, SeverityId severity)
        {
            switch(severity)
            {
            // Debug messages are dropped, as are severities without a case.
            case SeverityId.Debug:
                break;
            case SeverityId.Info:
                Alsanor.Hex4.Log.Info(message);
                break;
            case SeverityId.Warning:
                Alsanor.Hex4.Log.Warning(message, string.Empty);
                break;
            case SeverityId.Error:
                Alsanor.Hex4.Log.Error(message, string.Empty);
                break;
            }
        }
    }

    public static class UnityLogHandler
    {
        static bool logEnable = false; 

        public static void Log(string message)
        {
            if (logEnable == false) {//调用UnityEngine.Debug.Log会有大量消耗 影响主线程任务 日志太多了 屏蔽掉
                return ;
            }
            // The capture runs from the first '[' to the last ']' before any ')'. So "[WARNING] x"
            // yields WARNING, but "[WARNING] a [b]" yields a longer tag and goes to Debug.Log, as
            // does a message with no match.
            Match match = Regex.Match (message, @"\[([^)]*)\]");
            String severity = match.Groups [1].Value;
            switch (severity) {
            case "WARNING":
                UnityEngine.Debug.LogWarning( message );
                break;
            case "ERROR":
                UnityEngine.Debug.LogError( message );
                break;
            default:
                UnityEngine.Debug.Log( message );
                break;
            }
        }
    }
}
