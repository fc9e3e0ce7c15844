using UnityEngine;

namespace calmefen
{
    /// <summary>
    /// Turns the target's local euler angles by angles, relative to where they are at the start.
    /// </summary>
    public class RotateBy : ActionS
    {
        Vector3 _angles;
        Vector3 _start;

        public static RotateBy Create(Vector3 angles, float duration)
        {
            RotateBy action = new RotateBy();
            action._angles = angles;
            action.Duration = duration;
            return action;
        }

        protected override void OnBegin()
        {
            _start = Target.transform.localEulerAngles;
        }

        protected override void OnUpdate(float percent)
        {
            Target.transform.localEulerAngles = _start + _angles * percent;
        }
    }
}
