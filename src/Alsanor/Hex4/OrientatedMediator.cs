using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Wires the view on register and unwires it on remove. An orientated view raises wireUp when
    /// it switches its current view; the mediator then unwires, wires again and refreshes.
    /// </summary>
    public abstract class OrientatedMediator<TView> : Mediator<TView>, IOrientatedMediator where TView : IMediatableView
    {
        public override void OnRegister()
        {
            base.OnRegister();

            IOrientatedView orientatedView = view as IOrientatedView;
            if (orientatedView != null)
            {
                orientatedView.wireUp += ReWire;
            }

            WireUp();
            RefreshView();
        }

        public override void OnRemove()
        {
            IOrientatedView orientatedView = view as IOrientatedView;
            if (orientatedView != null)
            {
                orientatedView.wireUp -= ReWire;
            }

            TearDown();

            base.OnRemove();
        }

        public virtual void RefreshView()
        {
            IWireableView wireableView = view as IWireableView;
            if (wireableView != null)
            {
                wireableView.Refresh();
            }
        }

        protected virtual void WireUp()
        {
        }

        protected virtual void TearDown()
        {
        }

        private void ReWire()
        {
            TearDown();
            WireUp();
            RefreshView();
        }
    }
}
