using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Mediator of a UI flow screen: _screenId is the screen whose prefab is the view's viewId,
    /// used as the caller of the managed view events it dispatches. After each managed view event
    /// (HandleManagedViewEvent, bound first, has moved the flow by then) a managed view is shown
    /// while its screen is visible and hidden otherwise; a view coming into sight is refreshed.
    /// </summary>
    public abstract class ManagedMediator<TView> : OrientatedMediator<TView> where TView : IMediatableView
    {
        [Inject]
        public ManagedViewEventSignal managedViewEvent { get; set; }

        [Inject]
        public IUIFlow uiFlow { get; set; }

        /// <summary>
        /// The same signal, listened to here: a mediator that declares its own managedViewEvent
        /// (EditorHUDMediator) hides the one above from injection.
        /// </summary>
        [Inject]
        public ManagedViewEventSignal flowEvents { get; set; }

        protected string _screenId;

        private bool _visible = true;

        public override void OnRegister()
        {
            _screenId = uiFlow.GetScreenId(view.viewId);
            base.OnRegister();
            flowEvents.AddListener(OnManagedViewEvent);
            ShowIfVisible(false);
        }

        public override void OnRemove()
        {
            flowEvents.RemoveListener(OnManagedViewEvent);
            base.OnRemove();
        }

        private void OnManagedViewEvent(string eventId)
        {
            ShowIfVisible(true);
        }

        private void ShowIfVisible(bool refresh)
        {
            bool visible = uiFlow.GetViewState(_screenId) == UIFlow.ViewState.Visible;
            if (visible == _visible)
            {
                return;
            }
            _visible = visible;
            IManagedView managedView = view as IManagedView;
            if (managedView != null)
            {
                if (visible)
                {
                    managedView.Show();
                }
                else
                {
                    managedView.Hide(null);
                }
            }
            if (visible && refresh)
            {
                RefreshView();
            }
        }
    }
}
