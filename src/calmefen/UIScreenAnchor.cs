using UnityEngine;

namespace calmefen
{
    /// <summary>
    /// Pins this object to a point of the screen: screenAnchor is that point from (0,0) bottom
    /// left to (1,1) top right, and offset the distance from it.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class UIScreenAnchor : MonoBehaviour
    {
        public Vector2 screenAnchor = new Vector2(0.5f, 0.5f);
        public Vector2 offset;

        public void SetScreenAnchorPosition()
        {
            RectTransform rectTransform = (RectTransform)transform;
            rectTransform.anchorMin = screenAnchor;
            rectTransform.anchorMax = screenAnchor;
            rectTransform.anchoredPosition = offset;
        }
    }
}
