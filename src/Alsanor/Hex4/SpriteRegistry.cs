using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Sprites of the board and the editor brushes by id. The sprites listed on the object come
    /// first; any other id is loaded from Resources (folder SPRITE_PATH) and kept, a missing one as
    /// a blank sprite so the piece still shows.
    /// </summary>
    public class SpriteRegistry : MonoBehaviour
    {
        const string SPRITE_PATH = "Sprites/";

        public Sprite[] sprites;

        readonly Dictionary<string, Sprite> _map = new Dictionary<string, Sprite>();

        void Awake()
        {
            if (sprites == null)
            {
                return;
            }
            for (int i = 0; i < sprites.Length; ++i)
            {
                if (sprites[i] != null)
                {
                    _map[sprites[i].name] = sprites[i];
                }
            }
        }

        public Sprite GetSprite(string id)
        {
            Sprite sprite;
            if (_map.TryGetValue(id, out sprite) && sprite != null)
            {
                return sprite;
            }
            sprite = calmefen.ResourcesEx.LoadResourcesOrLocal<Sprite>(SPRITE_PATH + id);
            if (sprite == null)
            {
                Log.Warning("SpriteRegistry: missing sprite " + id);
                sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
                sprite.name = id;
            }
            _map[id] = sprite;
            return sprite;
        }
    }
}
