/*
 * Turns the overall progress into elapsed time and walks the actions from _index, whose start time
 * is kept in _indexStart. Every action whose end has passed is completed and the next one begun,
 * so a long frame can finish several in one update.
 */
namespace calmefen
{
    /// <summary>
    /// Runs its actions one after another on the same target; each starts when the previous one
    /// completes, so it picks up the state the previous one left.
    /// </summary>
    public class Sequeue : ActionS
    {
        ActionS[] _actions;
        int _index;
        float _indexStart;

        public static Sequeue Create(params ActionS[] actions)
        {
            Sequeue action = new Sequeue();
            action._actions = actions;
            float duration = 0f;
            for (int i = 0; i < actions.Length; ++i)
            {
                duration += actions[i].Duration;
            }
            action.Duration = duration;
            return action;
        }

        protected override void OnBegin()
        {
            _index = 0;
            _indexStart = 0f;
            if (_actions.Length > 0)
            {
                _actions[0].Begin(Target);
            }
        }

        protected override void OnUpdate(float percent)
        {
            // With durations 1 and 2 and percent 0.5, time is 1.5: the first is completed, the
            // second begun and given (1.5 - 1) / 2 = 0.25.
            float time = percent * Duration;
            while (_index < _actions.Length)
            {
                ActionS current = _actions[_index];
                float end = _indexStart + current.Duration;
                // At percent 1 every remaining action is completed regardless of rounding.
                if (percent >= 1f || time >= end)
                {
                    current.SetProgress(1f);
                    _indexStart = end;
                    ++_index;
                    if (_index < _actions.Length)
                    {
                        _actions[_index].Begin(Target);
                    }
                    continue;
                }
                current.SetProgress((time - _indexStart) / current.Duration);
                break;
            }
        }
    }
}
