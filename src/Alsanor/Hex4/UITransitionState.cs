namespace Alsanor.Hex4
{
    /// <summary>
    /// transitionDuration is the longest duration reported since the last time no view was in
    /// transition; it falls back to 0 once the last view unregisters.
    /// </summary>
    public class UITransitionState : IUITransitionState
    {
        private int _amountViewsInTransition;
        private float _transitionDuration;

        public bool transitionsActive
        {
            get { return _amountViewsInTransition > 0; }
        }

        public int amountViewsInTransition
        {
            get { return _amountViewsInTransition; }
        }

        public float transitionDuration
        {
            get { return _transitionDuration; }
        }

        public void RegisterTransition()
        {
            _amountViewsInTransition++;
        }

        public void UnregisterTransition()
        {
            if (_amountViewsInTransition > 0)
            {
                _amountViewsInTransition--;
            }
            if (_amountViewsInTransition == 0)
            {
                _transitionDuration = 0f;
            }
        }

        public void RegisterTransitionDuration(float duration)
        {
            if (duration > _transitionDuration)
            {
                _transitionDuration = duration;
            }
        }
    }
}
