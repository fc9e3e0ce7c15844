using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Mediator of a UI flow screen: _screenId is the screen whose prefab is the view's viewId,
    /// used as the caller of the managed view events it dispatches.
    /// </summary>
    public abstract class ManagedMediator<TView> : OrientatedMediator<TView> where TView : IMediatableView
    {
        [Inject]
        public ManagedViewEventSignal managedViewEvent { get; set; }

        [Inject]
        public IUIFlow uiFlow { get; set; }

        protected string _screenId;

        public override void OnRegister()
        {
            _screenId = uiFlow.GetScreenId(view.viewId);
            base.OnRegister();
        }
    }
}
