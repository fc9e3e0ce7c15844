// Stand-in for UnityEngine (CoreModule): Camera, its screen/world mapping and the scene's camera list; nothing renders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private static readonly List<Camera> _cameras = new List<Camera>();

        [SerializeField] private bool m_Orthographic;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private float m_FieldOfView = 60f;
        /// <summary>
        /// Unity exposes this as Camera.depth; this stub gives it no property, so code cannot set
        /// it.
        /// </summary>
        [SerializeField] private float m_Depth;
        [SerializeField] private int m_CullingMask = -1;
        private RenderTexture _targetTexture;

        public Camera()
        {
            lock (_cameras)
            {
                _cameras.Add(this);
            }
        }

        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
        public RenderTexture targetTexture { get { return _targetTexture; } set { _targetTexture = value; } }

        private int pixelWidth
        {
            get { return _targetTexture != null ? _targetTexture.width : Screen.width; }
        }

        private int pixelHeight
        {
            get { return _targetTexture != null ? _targetTexture.height : Screen.height; }
        }

        public float aspect
        {
            // Unity lets code set aspect; here it is only read, from the target texture or the
            // screen, and is 1 when the height is zero.
            get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; }
        }

        // Set only while a camera renders; nothing renders here.
        public static Camera current { get; private set; }

        // The first enabled camera in the scene tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Live())
                {
                    if (camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        // The enabled cameras in the scene, by depth.
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = Live();
                Camera[] result = new Camera[list.Count];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = list[i];
                }
                Array.Sort(result, (a, b) => a.m_Depth.CompareTo(b.m_Depth) != 0 ? a.m_Depth.CompareTo(b.m_Depth) : list.IndexOf(a).CompareTo(list.IndexOf(b)));
                return result;
            }
        }

        public static int allCamerasCount
        {
            get { return Live().Count; }
        }

        private static List<Camera> Live()
        {
            List<Camera> live = new List<Camera>();
            lock (_cameras)
            {
                _cameras.RemoveAll(c => c.m_Destroyed);
                foreach (Camera camera in _cameras)
                {
                    if (camera.IsAlive && !camera.m_GameObject.m_IsAsset && camera.isActiveAndEnabled)
                    {
                        live.Add(camera);
                    }
                }
            }
            return live;
        }

        // There is no renderer: a render produces no image.
        public void Render()
        {
        }

        // Screen pixels from the bottom-left corner; z is the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float w = pixelWidth;
            float h = pixelHeight;
            float halfHeight = HalfHeightAt(local.z);
            if (halfHeight == 0f)
            {
                return new Vector3(w * 0.5f, h * 0.5f, local.z);
            }
            return new Vector3(
                w * 0.5f + local.x / (halfHeight * aspect) * w * 0.5f,
                h * 0.5f + local.y / halfHeight * h * 0.5f,
                local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float w = pixelWidth;
            float h = pixelHeight;
            float halfHeight = HalfHeightAt(position.z);
            Vector3 local = new Vector3(
                w > 0f ? (position.x - w * 0.5f) / (w * 0.5f) * halfHeight * aspect : 0f,
                h > 0f ? (position.y - h * 0.5f) / (h * 0.5f) * halfHeight : 0f,
                position.z);
            return transform.position + transform.rotation * local;
        }

        // Half the height of the view, in world units, at the given distance.
        private float HalfHeightAt(float distance)
        {
            if (m_Orthographic)
            {
                return m_OrthographicSize;
            }
            return distance * (float)Math.Tan(m_FieldOfView * Mathf.Deg2Rad * 0.5f);
        }
    }
}
