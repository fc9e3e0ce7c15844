using UnityEngine;

namespace Hex4Example
{
    public static partial class Prefabs
    {
        /// <summary>
        /// Prefabs of boosts, the companion skill and the prop buy pop-up.
        /// </summary>
        static void RegisterBoosts()
        {
        }
    }
}
