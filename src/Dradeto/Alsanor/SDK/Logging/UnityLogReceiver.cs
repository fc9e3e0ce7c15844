/*
 * Forwards messages at or above Log.MinSeverity to the Unity console, using LogWarning for
 * Warning, LogError for Error and Debug.Log for every other severity; lower severities are
 * dropped.
 */
using UnityEngine;

namespace Dradeto.Alsanor.SDK.Logging
{
    public static class UnityLogReceiver
    {
        public static void Log(string message, SeverityId severity)
        {
            if (severity >= Dradeto.Alsanor.SDK.Logging.Log.MinSeverity)
            {
                switch (severity)
                {
                    case SeverityId.Warning:
                        Debug.LogWarning(message);
                        break;
                    case SeverityId.Error:
                        Debug.LogError(message);
                        break;
                    default:
                        Debug.Log(message);
                        break;
                }
            }
        }
    }
}
