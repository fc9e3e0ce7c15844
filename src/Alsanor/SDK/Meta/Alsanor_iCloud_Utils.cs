/*
 * Holds the iCloud utils module's name and version as static readonly strings.
 */
using Alsanor.SDK.Meta;

#pragma warning disable 162
namespace Alsanor.SDK.Meta
{
    public static class Alsanor_iCloud_Utils
    {
        public static readonly string name = "Alsanor.iCloud.Utils";
        public static readonly string version = "0.0.2";
    }
}
#pragma warning restore 162
