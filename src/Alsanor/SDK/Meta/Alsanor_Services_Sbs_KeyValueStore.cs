/*
 * Exposes the Sbs key-value store module's name and version as static readonly strings.
 */
using Alsanor.SDK.Meta;

#pragma warning disable 162
namespace Alsanor.SDK.Meta
{
    public static class Alsanor_Services_Sbs_KeyValueStore
    {
        public static readonly string name = "Alsanor.Services.Sbs.KeyValueStore";
        public static readonly string version = "4.2.20";
    }
}
#pragma warning restore 162
