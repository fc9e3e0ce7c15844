using UnityEngine;

namespace Hex4Example
{
    public static partial class Prefabs
    {
        /// <summary>
        /// Prefabs of the level: the Game prefab, the board and its items.
        /// </summary>
        static void RegisterGame()
        {
        }
    }
}
