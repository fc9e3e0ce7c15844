using UnityEngine;
using UnityEngine.UI;

namespace calmefen
{
    /// <summary>
    /// Letter spacing for this object's Text while enabled: spacing is the extra space between
    /// characters, in font units; the renderer applies it.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class TextSpacing : MonoBehaviour
    {
        public float spacing = 1f;
    }
}
