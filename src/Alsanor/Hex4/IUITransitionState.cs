namespace Alsanor.Hex4
{
    /// <summary>
    /// The State of the current uiflow transition.
    /// </summary>
    public interface IUITransitionState
    {
        /// <summary>
        /// True while amountViewsInTransition is above zero.
        /// </summary>
        bool transitionsActive { get; }

        int amountViewsInTransition { get; }

        float transitionDuration { get; }
        
        /// <summary>
        /// Each register call must be matched by an unregister call, otherwise transitionsActive
        /// stays true.
        /// </summary>
        void RegisterTransition ();
        
        void UnregisterTransition ();

        /// <summary>
        /// transitionDuration reflects the durations reported here.
        /// </summary>
        void RegisterTransitionDuration (float duration);
    }
}
