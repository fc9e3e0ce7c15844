/*
 * Makes a move action that, on each update, places the target on a quadratic Bezier curve by
 * weighting from, control and to.
 */
using UnityEngine;

namespace calmefen
{
    /// <summary>
    /// Moves the target's world position along the quadratic Bezier curve from, control, to.
    /// </summary>
    public class CurveMoveTo : ActionS
    {
        Vector3 _from;
        Vector3 _to;
        Vector3 _control;

        public static CurveMoveTo Create(Vector3 from, Vector3 to, float duration, Vector3 control)
        {
            CurveMoveTo action = new CurveMoveTo();
            action._from = from;
            action._to = to;
            action._control = control;
            action.Duration = duration;
            return action;
        }

        protected override void OnUpdate(float percent)
        {
            // At percent 0.5 rest is 0.5, so the weights are 0.25, 0.5 and 0.25; at every percent
            // they sum to 1.
            float rest = 1f - percent;
            Target.transform.position = _from * (rest * rest) + _control * (2f * rest * percent) + _to * (percent * percent);
        }
    }
}
