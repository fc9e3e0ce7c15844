using System;

namespace Alsanor.Foundation.Json
{
    /// <summary>
    /// Marker on members of the saved user profile. The profile is written by hand through
    /// JSONNode, so nothing reads it at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class JsonPropertyAttribute : Attribute
    {
        public const int First = 0;

        public JsonPropertyAttribute(int order)
        {
            this.order = order;
        }

        public int order { get; private set; }
    }
}
