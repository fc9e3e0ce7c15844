/*
 * Scales the target's local scale in a straight line to the given scale over the duration.
 */
using UnityEngine;

namespace calmefen
{
    public class ScaleTo : ActionS
    {
        Vector3 _from;
        Vector3 _to;

        public static ScaleTo Create(Vector3 scale, float duration)
        {
            ScaleTo action = new ScaleTo();
            action._to = scale;
            action.Duration = duration;
            return action;
        }

        protected override void OnBegin()
        {
            // Read at the start so the lerp begins from the scale the target has then.
            _from = Target.transform.localScale;
        }

        protected override void OnUpdate(float percent)
        {
            Target.transform.localScale = Vector3.Lerp(_from, _to, percent);
        }
    }
}
