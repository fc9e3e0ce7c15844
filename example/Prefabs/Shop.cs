using UnityEngine;

namespace Hex4Example
{
    public static partial class Prefabs
    {
        /// <summary>
        /// Prefabs of the shop, energy and ads.
        /// </summary>
        static void RegisterShop()
        {
        }
    }
}
