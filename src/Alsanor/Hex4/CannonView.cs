/*
 * Orients and colours a cannon sprite from item events. UpdateColor picks the sprite for a colour
 * index. Rotate turns the object to one of six fixed z angles chosen by direction, snapping on the
 * first rotation after Initial and easing over ROTATION_DURATION afterwards.
 */
using System.Collections;
using UnityEngine;

namespace Alsanor.Hex4
{
  public class CannonView : ComponentEventReceiverBase
  {
    private const float ROTATION_DURATION = 0.3f;

    public SpriteRenderer spriteRenderer;
    public Sprite[] sprites;

    private int _color;
    private bool _initialized;

    private static readonly float[] _angles = new float[] { 0f, - 63f, -117f, 180f, -243f, 63f };

    public override float OnEvent(ItemEvents.Event itemEvent)
    {
      float duration = 0.0f;
      switch (itemEvent.id)
      {
        case ItemEventId.Initial:
          _initialized = false;
          this.transform.rotation = Quaternion.identity;
          break;
        case ItemEventId.UpdateColor:
          // The colour id is used directly as an index into sprites.
          _color = (int)(ColorId)(itemEvent.options["color"]);
          spriteRenderer.sprite = sprites[_color];
          break;
        case ItemEventId.Rotate:
          int direction = (int)itemEvent.options["direction"];
          // With a zero duration the coroutine's loop does not run and the final angle is set at
          // once.
          duration =  _initialized ? ROTATION_DURATION : 0.0f;
          base.StartCoroutine(this.AnimateRotationCoroutine(_angles[direction], duration));
          _initialized = true;
          break;
      }
      return duration;
    }

    private IEnumerator AnimateRotationCoroutine(float targetAngle, float duration)
    {
      float startAngle = this.transform.rotation.eulerAngles.z;

      float currentTime = 0.0f;
      while (currentTime < duration)
      {
        // LerpAngle takes the shorter way round; from 63 to -63 the halfway point, at 0.15 s, is
        // 0.
        float angle = Mathf.LerpAngle(startAngle, targetAngle, currentTime / duration);
        this.transform.rotation = Quaternion.Euler(0f, 0f, angle);
        currentTime += Time.deltaTime;
        yield return new WaitForEndOfFrame();
      }
      // Snaps exactly to the target, since the fraction on the last loop pass is below 1.
      this.transform.rotation = Quaternion.Euler(0f, 0f, targetAngle);
    }
  }
}
