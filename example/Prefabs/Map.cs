using UnityEngine;

namespace Hex4Example
{
    public static partial class Prefabs
    {
        /// <summary>
        /// Prefabs of the title screen, the home map and the pre-level pop-up.
        /// </summary>
        static void RegisterMap()
        {
        }
    }
}
