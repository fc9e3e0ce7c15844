using UnityEngine.UI;

namespace calmefen
{
    /// <summary>
    /// Label whose text carries rich-text tags; the tags are left to the renderer.
    /// </summary>
    public class RichText : Text
    {
    }
}
