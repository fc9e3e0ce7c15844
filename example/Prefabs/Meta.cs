using UnityEngine;

namespace Hex4Example
{
    public static partial class Prefabs
    {
        /// <summary>
        /// Prefabs of achievements, tasks, mail, login bonus, avatars, story, treasure and event maps.
        /// </summary>
        static void RegisterMeta()
        {
        }
    }
}
