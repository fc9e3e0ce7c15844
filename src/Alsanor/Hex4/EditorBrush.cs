/*
 * A clickable brush tile in the level editor: setting spriteId loads a sprite from a
 * SpriteRegistry shared by every brush, and a click raises onClick with the brush's index.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Alsanor.Hex4
{
	[RequireComponent(typeof(Image))]
	public class EditorBrush : MonoBehaviour
	{
		public event Action<int> onClick;

		public int index;

        private Image _image;

        protected static SpriteRegistry spriteRegistry
        {
            get
            {
                // The registry is looked up by tag once and cached in a static field for all
                // brushes; if the assert for exactly one tagged object fails, null is returned and
                // the search repeats on the next access.
                if (_spriteRegistry == null)
                {
                    GameObject[] registries = GameObject.FindGameObjectsWithTag("SpriteRegistry");
                    if (Log.Assert(registries.Length == 1, "Could not find SpriteRegistry"))
                    {
                        _spriteRegistry = registries[0].GetComponent<SpriteRegistry>();
                    }
                }
                return _spriteRegistry;
            }
        }

        static SpriteRegistry _spriteRegistry;


        public string spriteId
        {
            set
            {
                // The Image is fetched on first assignment; RequireComponent ensures the object
                // has one.
                if (_image == null)
                {
                    _image = GetComponent<Image>();
                }

                _image.sprite = spriteRegistry.GetSprite(value);
            }
        }

		public void OnClick()
		{
			// Null when nothing has subscribed, in which case the click is dropped.
			if (onClick != null)
			{
				onClick(index);
			}
		}
    }
}
