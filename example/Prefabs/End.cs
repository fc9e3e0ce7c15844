using UnityEngine;

namespace Hex4Example
{
    public static partial class Prefabs
    {
        /// <summary>
        /// Prefabs of the end of a level: victory, defeat, continue and pause screens.
        /// </summary>
        static void RegisterEnd()
        {
        }
    }
}
