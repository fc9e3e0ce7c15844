// Stand-in for TextMesh Pro (TMPro): the 3D TextMeshPro component as a state holder.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshPro : MaskableGraphic
    {
        [SerializeField] string m_text = "";

        public string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }

        [field: SerializeField] public Color32 faceColor { get; set; } = new Color32(255, 255, 255, 255);
    }
}
