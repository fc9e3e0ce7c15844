using UnityEngine;

namespace calmefen
{
    /// <summary>
    /// Moves the target in a straight line from where it is when the action starts. isWorld picks
    /// transform.position, otherwise transform.localPosition.
    /// </summary>
    public class MoveTo : ActionS
    {
        Vector3 _from;
        Vector3 _to;
        bool _isWorld;

        public static MoveTo Create(Vector3 position, float duration, bool isWorld)
        {
            MoveTo action = new MoveTo();
            action._to = position;
            action.Duration = duration;
            action._isWorld = isWorld;
            return action;
        }

        protected override void OnBegin()
        {
            _from = _isWorld ? Target.transform.position : Target.transform.localPosition;
        }

        protected override void OnUpdate(float percent)
        {
            Vector3 position = Vector3.Lerp(_from, _to, percent);
            if (_isWorld)
            {
                Target.transform.position = position;
            }
            else
            {
                Target.transform.localPosition = position;
            }
        }
    }
}
