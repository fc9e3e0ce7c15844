// Stand-in for UnityEngine (CoreModule, Audio, Animation, AssetBundle): plain-data assets - sprites, materials, meshes, clips, asset bundles.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Texture2D texture { get; private set; }
        public Vector2 pivot { get; private set; }

        // The pivot is given relative to the rect (0..1) and kept in pixels, as Unity does.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            sprite.rect = rect;
            sprite.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            return sprite;
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();

        // Shaders are built into the player; any name finds one, and the same name the same one.
        public static Shader Find(string name)
        {
            lock (_shaders)
            {
                Shader shader;
                // Unity's Shader.Find returns null for a name it cannot find; this stub makes a
                // shader for any unknown name and caches it, so every call with a name returns
                // one.
                if (!_shaders.TryGetValue(name, out shader))
                {
                    shader = new Shader();
                    shader.name = name;
                    _shaders[name] = shader;
                }
                return shader;
            }
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            _floats = new Dictionary<string, float>(source._floats);
            _vectors = new Dictionary<string, Vector4>(source._vectors);
            _colors = new Dictionary<string, Color>(source._colors);
            _textures = new Dictionary<string, Texture>(source._textures);
        }

        public Shader shader { get; set; }

        // Unset, the main colour is the shaders' default white.
        public Color color
        {
            get
            {
                Color c;
                return _colors.TryGetValue("_Color", out c) ? c : Color.white;
            }
            set
            {
                SetColor("_Color", value);
            }
        }

        public Texture mainTexture
        {
            get
            {
                Texture t;
                return _textures.TryGetValue("_MainTex", out t) ? t : null;
            }
            set
            {
                _textures["_MainTex"] = value;
            }
        }

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }

        public void SetVector(string name, Vector4 value)
        {
            _vectors[name] = value;
        }

        public void SetColor(string name, Color value)
        {
            _colors[name] = value;
        }
    }

    public class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];
        private int[] _triangles = new int[0];
        private Vector2[] _uv = new Vector2[0];
        private Vector3[] _normals = new Vector3[0];

        public Vector3[] vertices
        {
            get { return (Vector3[])_vertices.Clone(); }
            // Unity rejects a vertex array smaller than the current triangles need, with an error;
            // this stub takes any array without checking it against the triangles.
            set { _vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])_triangles.Clone(); }
            set
            {
                foreach (int index in value)
                {
                    if (index < 0 || index >= _vertices.Length)
                    {
                        // For an out-of-range index, Unity logs an error and keeps the old
                        // triangles; this stub throws instead.
                        throw new ArgumentException("Mesh.triangles: index " + index + " is out of the vertex range");
                    }
                }
                _triangles = (int[])value.Clone();
            }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])_uv.Clone(); }
            set { _uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        // Each vertex normal is the normalised sum of the faces that use it.
        public void RecalculateNormals()
        {
            Vector3[] result = new Vector3[_vertices.Length];
            for (int i = 0; i + 2 < _triangles.Length; i += 3)
            {
                int a = _triangles[i];
                int b = _triangles[i + 1];
                int c = _triangles[i + 2];
                Vector3 face = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
                result[a] += face;
                result[b] += face;
                result[c] += face;
            }
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = result[i].normalized;
            }
            _normals = result;
        }
    }

    public class AudioClip : Object
    {
        // Clips here carry no samples, so a clip lasts no time.
        public float length { get; internal set; }

        public bool isReadyToPlay
        {
            // Always true here; in Unity the value depends on whether the clip's data has loaded.
            get { return true; }
        }
    }

    public class AnimationClip : Object
    {
        public float length { get; internal set; }
        public WrapMode wrapMode { get; set; }
    }

    public class AssetBundle : Object
    {
        // No asset bundles are built for this project, so every load finds nothing.
        public static AssetBundle LoadFromFile(string path)
        {
            Debug.LogWarning("AssetBundle.LoadFromFile: there are no asset bundles here, '" + path + "' not loaded");
            return null;
        }

        public Object LoadAsset(string name, Type type)
        {
            Debug.LogWarning("AssetBundle.LoadAsset: bundle '" + this.name + "' holds no asset '" + name + "'");
            return null;
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            // The request is complete at once and holds a null asset; in Unity a request finishes
            // on a later frame.
            return new AssetBundleRequest(LoadAsset(name, type));
        }
    }

    public class AssetBundleManifest : Object
    {
    }

    public class AssetBundleRequest : AsyncOperation
    {
        private readonly Object _asset;

        internal AssetBundleRequest(Object asset)
        {
            _asset = asset;
            Complete();
        }

        public Object asset
        {
            get { return _asset; }
        }
    }
}
