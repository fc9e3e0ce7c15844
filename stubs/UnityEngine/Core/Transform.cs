// Stand-in for UnityEngine (CoreModule): Transform, the parent/child tree with position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);

        protected Transform()
        {
        }

        internal virtual void CopyPose(Transform other)
        {
            m_LocalPosition = other.m_LocalPosition;
            m_LocalRotation = other.m_LocalRotation;
            m_LocalScale = other.m_LocalScale;
        }

        public Transform parent
        {
            get { return m_Parent; }
            // Setting parent on a RectTransform logs nothing here, unlike Unity, which logs a
            // warning suggesting SetParent with worldPositionStays set to false.
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, null) || !parent)
            {
                parent = null;
            }
            if (ReferenceEquals(parent, m_Parent))
            {
                return;
            }
            for (Transform p = parent; p != null; p = p.m_Parent)
            {
                if (ReferenceEquals(p, this))
                {
                    Debug.LogError("SetParent: '" + name + "' can not become a child of its own child '" + parent.name + "'");
                    return;
                }
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = LossyScale();
            bool wasActive = m_GameObject.activeInHierarchy;
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = parent;
            if (parent != null)
            {
                parent.m_Children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                m_LocalScale = parent == null ? worldScale : Divide(worldScale, parent.LossyScale(), m_LocalScale);
            }
            Engine.OnHierarchyActiveChanged(m_GameObject, wasActive);
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        public int GetSiblingIndex()
        {
            return m_Parent == null ? 0 : m_Parent.m_Children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null)
            {
                return;
            }
            List<Transform> siblings = m_Parent.m_Children;
            siblings.Remove(this);
            siblings.Insert(index < 0 ? 0 : index > siblings.Count ? siblings.Count : index, this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.m_Children)
                {
                    if (child.m_GameObject.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_Children.Count; i++)
            {
                yield return m_Children[i];
            }
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public void Rotate(Vector3 eulers)
        {
            m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = m_LocalRotation * Multiply(m_LocalScale, position) + m_LocalPosition;
            return m_Parent == null ? p : m_Parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
            return Divide(Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition), m_LocalScale, Vector3.zero);
        }

        public Vector3 InverseTransformDirection(Vector3 direction)
        {
            return Quaternion.Inverse(rotation) * direction;
        }

        internal Vector3 LossyScale()
        {
            return m_Parent == null ? m_LocalScale : Multiply(m_Parent.LossyScale(), m_LocalScale);
        }

        static Vector3 Multiply(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        static Vector3 Divide(Vector3 a, Vector3 b, Vector3 fallback)
        {
            return new Vector3(b.x != 0f ? a.x / b.x : fallback.x, b.y != 0f ? a.y / b.y : fallback.y, b.z != 0f ? a.z / b.z : fallback.z);
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        Vector2 m_SizeDelta = new Vector2(100f, 100f);

        RectTransform()
        {
        }

        internal override void CopyPose(Transform other)
        {
            base.CopyPose(other);
            var rt = other as RectTransform;
            if (rt != null)
            {
                m_AnchorMin = rt.m_AnchorMin;
                m_AnchorMax = rt.m_AnchorMax;
                m_Pivot = rt.m_Pivot;
                m_SizeDelta = rt.m_SizeDelta;
            }
        }

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { m_AnchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { m_AnchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        /// <summary>
        /// Only localPosition is stored and anchoredPosition is worked out from it on each read, so
        /// changing anchors, pivot or the parent's rect changes anchoredPosition and leaves
        /// localPosition as it was; Unity keeps anchoredPosition and moves the object instead.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get
            {
                Vector2 reference = AnchorReference();
                return new Vector2(m_LocalPosition.x - reference.x, m_LocalPosition.y - reference.y);
            }
            set
            {
                Vector2 reference = AnchorReference();
                m_LocalPosition = new Vector3(value.x + reference.x, value.y + reference.y, m_LocalPosition.z);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 parentSize = ParentSize();
                float width = m_SizeDelta.x + (m_AnchorMax.x - m_AnchorMin.x) * parentSize.x;
                float height = m_SizeDelta.y + (m_AnchorMax.y - m_AnchorMin.y) * parentSize.y;
                return new Rect(-m_Pivot.x * width, -m_Pivot.y * height, width, height);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 parentSize = ParentSize();
            if (axis == Axis.Horizontal)
            {
                m_SizeDelta = new Vector2(size - (m_AnchorMax.x - m_AnchorMin.x) * parentSize.x, m_SizeDelta.y);
            }
            else
            {
                m_SizeDelta = new Vector2(m_SizeDelta.x, size - (m_AnchorMax.y - m_AnchorMin.y) * parentSize.y);
            }
        }

        Vector2 ParentSize()
        {
            var parentRect = m_Parent as RectTransform;
            if (parentRect == null)
            {
                return new Vector2(0f, 0f);
            }
            Rect r = parentRect.rect;
            return new Vector2(r.width, r.height);
        }

        Vector2 AnchorReference()
        {
            var parentRect = m_Parent as RectTransform;
            if (parentRect == null)
            {
                return new Vector2(0f, 0f);
            }
            Rect r = parentRect.rect;
            float ax = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
            float ay = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
            return new Vector2(r.x + r.width * ax, r.y + r.height * ay);
        }
    }
}
