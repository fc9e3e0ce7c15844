using UnityEngine;

namespace Hex4Example
{
    public static partial class Prefabs
    {
        /// <summary>
        /// Prefabs of friends, sign-in, options and notifications.
        /// </summary>
        static void RegisterSocial()
        {
        }
    }
}
