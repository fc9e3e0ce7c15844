// Stand-in for UnityEngine.UI (uGUI): Graphic, Text, Image and RawImage as plain state holders, and the wrap-mode enums.
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum HorizontalWrapMode
    {
        Wrap,
        Overflow
    }

    public enum VerticalWrapMode
    {
        Truncate,
        Overflow
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public virtual Texture mainTexture
        {
            // This returns null for every Graphic but RawImage, while in Unity a Graphic gives a
            // white texture and an Image gives its sprite's texture.
            get { return null; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        static readonly Regex s_RichTag = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>");

        [SerializeField] string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        [field: SerializeField] public int fontSize { get; set; } = 14;

        [field: SerializeField] public HorizontalWrapMode horizontalOverflow { get; set; }

        [field: SerializeField] public VerticalWrapMode verticalOverflow { get; set; }

        [field: SerializeField] public bool resizeTextForBestFit { get; set; }

        /// <summary>
        /// Estimated from the characters: no font is rasterised here, so a CJK character counts as
        /// fontSize wide and any other as 0.55 fontSize, lines wrap at the rect's width unless the
        /// text overflows horizontally, and a line is 1.15 fontSize high.
        /// </summary>
        public virtual float preferredHeight
        {
            get
            {
                float width = rectTransform != null ? rectTransform.rect.width : 0f;
                bool wrap = horizontalOverflow == HorizontalWrapMode.Wrap && width > 0f;
                int lines = 0;
                foreach (string line in s_RichTag.Replace(m_Text, "").Split('\n'))
                {
                    float lineWidth = 0f;
                    lines++;
                    foreach (char ch in line)
                    {
                        float w = ch >= 0x2E80 ? fontSize : fontSize * 0.55f;
                        if (wrap && lineWidth > 0f && lineWidth + w > width)
                        {
                            lines++;
                            lineWidth = 0f;
                        }
                        lineWidth += w;
                    }
                }
                return lines * fontSize * 1.15f;
            }
        }
    }

    public class Image : MaskableGraphic
    {
        public enum Origin90
        {
            BottomLeft,
            TopLeft,
            TopRight,
            BottomRight
        }

        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        [field: SerializeField] public int fillOrigin { get; set; }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;

        public Texture texture
        {
            get { return m_Texture; }
            set { m_Texture = value; }
        }

        public override Texture mainTexture
        {
            get { return m_Texture; }
        }
    }
}
