using UnityEngine;
using UnityEngine.UI;

namespace calmefen
{
    /// <summary>
    /// Shows only the first visibleCharacterCount characters of this object's Text; the text
    /// itself stays whole.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class LimitVisibleCharacters : MonoBehaviour
    {
        public int visibleCharacterCount = int.MaxValue;
    }
}
