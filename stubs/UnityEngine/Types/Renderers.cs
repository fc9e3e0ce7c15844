// Stand-in for UnityEngine (CoreModule, ParticleSystem, UI): renderers, particle systems, Canvas and CanvasGroup - state only, nothing is drawn.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private Material m_Material;
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private string m_SortingLayerName = "Default";
        [SerializeField] private int m_SortingOrder;
        private bool _ownsMaterial;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

        // A renderer without a material asset gets a blank one, like missing art.
        public Material sharedMaterial
        {
            get
            {
                if (m_Material == null)
                {
                    // Unity's sharedMaterial returns null when nothing is assigned, but here the
                    // first read stores a new blank Material, so it is never null and a later read
                    // of material copies that blank one.
                    m_Material = new Material();
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                _ownsMaterial = false;
            }
        }

        // The first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!_ownsMaterial)
                {
                    Material shared = sharedMaterial;
                    m_Material = new Material(shared);
                    m_Material.name = shared.name + " (Instance)";
                    _ownsMaterial = true;
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                _ownsMaterial = true;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
    }

    // No particles are simulated: a system is alive once it plays.
    public class ParticleSystem : Component
    {
        [SerializeField] private bool m_EnableEmission = true;
        private bool _playing;

        [Obsolete("enableEmission property is deprecated. Use emission.enabled instead.")]
        public bool enableEmission { get { return m_EnableEmission; } set { m_EnableEmission = value; } }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                // The flag is never cleared, so IsAlive keeps returning true after Play, whereas
                // Unity's IsAlive turns false once emission has stopped and every particle has
                // died.
                system._playing = true;
            }
        }

        public new bool IsAlive(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (system._playing)
                {
                    return true;
                }
            }
            return false;
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren && gameObject != null ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }

    public class Canvas : Behaviour
    {
        [SerializeField] private bool m_OverrideSorting;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private int m_SortingLayerID;

        public bool overrideSorting { get { return m_OverrideSorting; } set { m_OverrideSorting = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }

        // Set by whoever builds the canvas; a prefab placeholder must not invent a camera.
        public Camera worldCamera { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
    }
}
