/*
 * Exposes the logging SDK's package name and version as read-only strings.
 */
namespace Alsanor.SDK.Meta
{
    public static class Alsanor_SDK_Logging
    {
        public static readonly string name = "Alsanor.SDK.Logging";
        public static readonly string version = "0.0.9";
    }
}
