// UnityLogReceiver and the game's TrackingLogReceiver name SeverityId without importing its
// namespace.
global using SeverityId = Alsanor.Foundation.Tools.SeverityId;

namespace Dradeto.Alsanor.SDK.Logging
{
    /// <summary>
    /// SDK log. Messages below MinSeverity are dropped by the receiver.
    /// </summary>
    public static class Log
    {
        public static class Severity
        {
            public const SeverityId Info = SeverityId.Info;
        }

        public static SeverityId MinSeverity = SeverityId.Info;

        public static void Info(string message)
        {
            UnityLogReceiver.Log(message, SeverityId.Info);
        }
    }
}
