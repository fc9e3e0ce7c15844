// Stand-in for UnityEngine.UI (uGUI): Selectable controls, ScrollRect, layout and raycast components as state holders.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [field: SerializeField] public bool interactable { get; set; } = true;
    }

    /// <summary>
    /// Unlike Unity's Button, this one never invokes onClick on a click; only direct calls to it
    /// run the listeners.
    /// </summary>
    public class Button : Selectable
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }
    }

    public class Toggle : Selectable
    {
        [field: SerializeField] public bool isOn { get; set; }
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_Value;

        /// <summary>
        /// Clamped to the default range 0..1.
        /// </summary>
        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp01(value); }
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] float m_Value;

        internal ScrollRect m_VerticalOf;

        public float value
        {
            get { return m_Value; }
            // Unity's Scrollbar raises onValueChanged, which ScrollRect listens to; here the
            // clamped value goes straight to the ScrollRect that last linked this scrollbar.
            set
            {
                m_Value = Mathf.Clamp01(value);
                if (m_VerticalOf != null)
                {
                    m_VerticalOf.verticalNormalizedPosition = m_Value;
                }
            }
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic,
            Clamped
        }

        [SerializeField] RectTransform m_Content;
        [SerializeField] Scrollbar m_VerticalScrollbar;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        [field: SerializeField] public bool horizontal { get; set; } = true;

        [field: SerializeField] public bool vertical { get; set; } = true;

        [field: SerializeField] public MovementType movementType { get; set; } = MovementType.Elastic;

        /// <summary>
        /// Kept as set, as there is no layout pass here; 0 is the left edge.
        /// </summary>
        public float horizontalNormalizedPosition { get; set; }

        /// <summary>
        /// Kept as set; starts at 1, the top, and the vertical scrollbar's value moves it.
        /// </summary>
        public float verticalNormalizedPosition { get; set; } = 1f;

        public Scrollbar verticalScrollbar
        {
            get
            {
                if (m_VerticalScrollbar != null)
                {
                    m_VerticalScrollbar.m_VerticalOf = this;
                }
                return m_VerticalScrollbar;
            }
            set
            {
                m_VerticalScrollbar = value;
                if (value != null)
                {
                    value.m_VerticalOf = this;
                }
            }
        }
    }

    /// <summary>
    /// Empty here, so no children are laid out, unlike Unity.
    /// </summary>
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
    }

    /// <summary>
    /// Empty here, so nothing is raycast, unlike Unity.
    /// </summary>
    public class GraphicRaycaster : UIBehaviour
    {
    }

    /// <summary>
    /// Empty here, so nothing is clipped.
    /// </summary>
    public class RectMask2D : UIBehaviour
    {
    }
}
