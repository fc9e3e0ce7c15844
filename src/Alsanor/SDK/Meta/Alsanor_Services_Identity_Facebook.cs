/*
 * Exposes the Facebook identity package name and version as read-only static strings.
 */
namespace Alsanor.SDK.Meta
{
    public static class Alsanor_Services_Identity_Facebook
    {
        public static readonly string name = "Alsanor.Services.Identity.Facebook";
        public static readonly string version = "0.4.0";
    }
}
