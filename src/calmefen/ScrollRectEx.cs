using UnityEngine.UI;

namespace calmefen
{
    /// <summary>
    /// The scroll rect under ListView and PageView; turning it off stops the list from being
    /// dragged.
    /// </summary>
    public class ScrollRectEx : ScrollRect
    {
    }
}
