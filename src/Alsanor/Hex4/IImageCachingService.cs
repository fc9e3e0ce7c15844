/*
 * Returns a sprite by id, or a fallback picture sprite.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
    public interface IImageCachingService
    {
        Sprite GetImage(string id);

        Sprite GetFallbackPicture();
    }
}
