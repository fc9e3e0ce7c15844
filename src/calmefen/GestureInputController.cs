using UnityEngine;
using UnityEngine.EventSystems;

namespace calmefen
{
    /// <summary>
    /// Swipe detector: a horizontal drag of at least minSwipeDistance sets
    /// currentGestureDirection and sends OnGestureDirectionCallBack(this) to this object and every
    /// parent of it.
    /// </summary>
    public class GestureInputController : MonoBehaviour, IBeginDragHandler, IEndDragHandler
    {
        const string CALLBACK_NAME = "OnGestureDirectionCallBack";

        public float minSwipeDistance = 50f;
        public Direction currentGestureDirection;

        Vector2 _dragStartPosition;

        public void OnBeginDrag(PointerEventData eventData)
        {
            _dragStartPosition = eventData.position;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            float distance = eventData.position.x - _dragStartPosition.x;
            if (Mathf.Abs(distance) < minSwipeDistance)
            {
                return;
            }
            currentGestureDirection = distance < 0f ? Direction.Left : Direction.Right;
            for (Transform t = transform; t != null; t = t.parent)
            {
                t.gameObject.SendMessage(CALLBACK_NAME, this, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
