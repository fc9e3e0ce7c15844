/*
 * Marks a profile member like JsonPropertyAttribute, adding a usekeyword flag that can be set
 * where it is applied.
 */
using System;

namespace Alsanor.Foundation.Json
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class ObfuscativeJsonPropertyAttribute : JsonPropertyAttribute
    {
        public ObfuscativeJsonPropertyAttribute(int order) : base(order)
        {
        }

        public bool usekeyword { get; set; }
    }
}
