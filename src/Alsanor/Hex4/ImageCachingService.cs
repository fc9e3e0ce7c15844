/*
 * Keeps images by ID in two places: as sprites packed into 1024 by 1024 RGB24 textures, and as raw
 * bytes in images/<id>.png under the persistent data path. AddImage and GetImage both funnel into
 * CopyToAtlas. It decodes the bytes and places them left to right in rows, starting a new row when
 * the width runs out and a new texture when the height does. A content hash per ID lets AddImage
 * skip unchanged data. Clear drops the in-memory sprites but leaves the files for GetImage to
 * reload.
 */
using System.IO;
using System.Collections.Generic;

using UnityEngine;

namespace Alsanor.Hex4 
{
    public class CachedImage
    {
        public Sprite sprite;
        public int hash;
    }

    public class ImageCachingService : MonoBehaviour, IImageCachingService
    {
        private const int ATLAS_WIDTH = 1024;
        private const int ATLAS_HEIGHT = 1024;
        private static readonly Vector2 defaultPivot = new Vector2(0.5f, 0.5f);
        private Dictionary<string, CachedImage> _images = new Dictionary<string, CachedImage>();
        public Sprite _fallbackSprite;
        private string _dataPath;
        private Texture2D _texture;
        /// <summary>
        /// The two offsets mark where the next new image goes in the current texture; both restart
        /// at 0 with each new texture.
        /// </summary>
        private float _xoffset;
        private float _yoffset;

        public void Awake()
        {
            _dataPath = Application.persistentDataPath + "/images/";
            if (!Directory.Exists (_dataPath)) {
                Directory.CreateDirectory (_dataPath);
            }
            CreateTexture ();
        }

        private void CreateTexture()
        {
            _texture = new Texture2D (ATLAS_WIDTH, ATLAS_HEIGHT, TextureFormat.RGB24, false);
            _xoffset = 0;
            _yoffset = 0;
        }

        public void AddImage(string id, byte[] data) 
        {
            int hash = ComputeHash (data);
            CachedImage image;
            _images.TryGetValue (id, out image);
            // New IDs and changed bytes are copied into the atlas and written to disk; an equal
            // hash skips both.
            if (image == null || image.hash != hash) {
                CopyToAtlas (id, data, image, hash);
                string filename = GetFilename (id);
                File.WriteAllBytes (filename, data);
            }
        }

        private CachedImage CopyToAtlas(string id, byte[] data, CachedImage image, int hash)
        {
            // LoadImage resizes the 4 by 4 texture to the decoded image size.
            Texture2D tmpTexture = new Texture2D (4, 4);
            tmpTexture.LoadImage (data);
            if (image == null) {
                // Wrapping to a new row sets the row start to the highest top edge among cached
                // sprites. For example, after a 300 by 200 image at the origin, an 800 pixel wide
                // image would need 1100 columns, so it starts at (0, 200).
                if (_xoffset + tmpTexture.width > _texture.width) {
                    foreach (var img in _images.Values) {
                        float y = img.sprite.rect.y + img.sprite.rect.height;
                        if (y > _yoffset) {
                            _yoffset = y;
                        }
                    }
                    _xoffset = 0;
                }
                // A new texture is made when the image would cross the top edge; sprites already
                // created keep pointing at the previous texture.
                if (_yoffset + tmpTexture.height > _texture.height) {
                    CreateTexture ();
                }
                Rect rect = new Rect (_xoffset, _yoffset, tmpTexture.width, tmpTexture.height);
                Sprite sprite = Sprite.Create (_texture, rect, defaultPivot);
                _xoffset += tmpTexture.width;
                image = _images[id] = new CachedImage { sprite = sprite, hash = hash };
            }
            // For an existing ID the replacement is written into its old rect, so that rect's
            // width and height decide the pixel block written.
            image.hash = hash;
            // Pixels are read before the temporary texture is destroyed; Apply then uploads the
            // changed atlas.
            Color[] colors = tmpTexture.GetPixels();
            Destroy (tmpTexture);
            Rect destRect = image.sprite.rect;
            Texture2D destTexture = image.sprite.texture;
            destTexture.SetPixels((int)destRect.x, (int)destRect.y, (int)destRect.width, (int)destRect.height, colors);
            destTexture.Apply ();
            return image;
        }

        public Sprite GetImage(string id) 
        {
            CachedImage image;
            // On a cache miss the file on disk is loaded into the atlas; with no file the result
            // is null.
            if (!_images.TryGetValue(id, out image)) {
                string filename = GetFilename(id);
                if (File.Exists (filename)) {
                    byte[] data = File.ReadAllBytes (filename);
                    int hash = ComputeHash (data);
                    image = CopyToAtlas (id, data, null, hash);
                }
            }
            return image != null ? image.sprite : null;
        }

        public Sprite GetFallbackPicture()
        {
            return _fallbackSprite;
        }

        public bool HasImage(string id) 
        {
            return _images.ContainsKey(id) || File.Exists(GetFilename(id));
        }

        private string GetFilename(string id)
        {
            return string.Format ("{0}{1}.png", _dataPath, id);
        }

        public static int ComputeHash(byte[] data) 
        {
            // FNV-1a over the bytes, using the standard 32-bit offset basis and prime, followed by
            // shift-add and shift-xor mixing. unchecked lets the multiplication wrap.
            const int p = 16777619;
            int hash = unchecked((int)2166136261);

            for (int i = 0; i < data.Length; i++)
                hash = unchecked((hash ^ data[i]) * p);

            hash += hash << 13;
            hash ^= hash >> 7;
            hash += hash << 3;
            hash ^= hash >> 17;
            hash += hash << 5;
            return hash;
        }

        /// <summary>
        /// Files on disk are kept, so HasImage stays true and GetImage reloads them into the fresh
        /// texture.
        /// </summary>
        public void Clear()
        {
            _images.Clear ();
            CreateTexture ();
        }
    }
}
