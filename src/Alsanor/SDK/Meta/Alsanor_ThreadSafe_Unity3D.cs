/*
 * Publishes the thread-safe Unity3D module's name and version as static readonly strings.
 */
using Alsanor.SDK.Meta;

#pragma warning disable 162
namespace Alsanor.SDK.Meta
{
    public static class Alsanor_ThreadSafe_Unity3D
    {
        public static readonly string name = "Alsanor.ThreadSafe.Unity3D";
        public static readonly string version = "1.3.5";
    }
}
#pragma warning restore 162
