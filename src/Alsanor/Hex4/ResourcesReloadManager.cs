using UnityEngine;

namespace Alsanor.Hex4
{
    public static class ResourcesReloadManager
    {
        /// <summary>
        /// Releases the GAF movie clips played under root before it goes away. This build plays
        /// its animations with Spine, so no GAF clips are ever held and there is nothing to free.
        /// </summary>
        public static void RemoveAllGafMovies(GameObject root)
        {
        }
    }
}
