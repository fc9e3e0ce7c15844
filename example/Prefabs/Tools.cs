using UnityEngine;

namespace Hex4Example
{
    public static partial class Prefabs
    {
        /// <summary>
        /// Prefabs of the level editor and the AI auto-player.
        /// </summary>
        static void RegisterTools()
        {
        }
    }
}
