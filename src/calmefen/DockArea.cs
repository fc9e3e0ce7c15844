using UnityEngine;

namespace calmefen
{
    /// <summary>
    /// Keeps this object at margin from the point its anchors dock it to.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class DockArea : MonoBehaviour
    {
        [SerializeField] Vector3 _margin;

        public Vector3 margin
        {
            get { return _margin; }
            set
            {
                _margin = value;
                Dock();
            }
        }

        void Start()
        {
            Dock();
        }

        void Dock()
        {
            ((RectTransform)transform).anchoredPosition = _margin;
        }
    }
}
