/*
 * Splits the overall progress into a count of finished runs and a progress within the current run.
 * The inner action is completed and restarted as often as needed, so a long frame can skip whole
 * runs.
 */
namespace calmefen
{
    /// <summary>
    /// Runs one action times times in a row, restarting it from the target's state each time.
    /// </summary>
    public class Repeat : ActionS
    {
        ActionS _action;
        int _times;
        int _count;

        public static Repeat Create(ActionS action, int times)
        {
            Repeat repeat = new Repeat();
            repeat._action = action;
            repeat._times = times;
            repeat.Duration = action.Duration * times;
            return repeat;
        }

        protected override void OnBegin()
        {
            _count = 0;
            if (_times > 0)
            {
                _action.Begin(Target);
            }
        }

        protected override void OnUpdate(float percent)
        {
            // With times 3 and percent 0.5, total is 1.5: the first run is completed and
            // restarted, then the second gets progress 0.5.
            float total = percent * _times;
            while (_count < _times)
            {
                // At percent 1 every remaining run is completed, whatever rounding left in total.
                if (percent >= 1f || total >= _count + 1)
                {
                    _action.SetProgress(1f);
                    ++_count;
                    if (_count < _times)
                    {
                        _action.Begin(Target);
                    }
                    continue;
                }
                _action.SetProgress(total - _count);
                break;
            }
        }
    }
}
