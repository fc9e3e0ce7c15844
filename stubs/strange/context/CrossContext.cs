// Stand-in for StrangeIoC (strange.extensions.context.impl): CrossContext, a context whose binder falls back to the shared one.
using strange.extensions.context.api;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;

namespace strange.extensions.context.impl
{
    public class CrossContext : Context, ICrossContextCapable
    {
        private IInjectionBinder _injectionBinder;

        public CrossContext(object view) : base(view)
        {
        }

        public IInjectionBinder injectionBinder
        {
            get { return _injectionBinder ?? (_injectionBinder = new InjectionBinder()); }
            set { _injectionBinder = value; }
        }

        /// <summary>
        /// The first context owns the cross-context binder; the others received it when they
        /// joined.
        /// </summary>
        protected override void addCoreComponents()
        {
            base.addCoreComponents();
            if (firstContext == this)
            {
                injectionBinder.CrossContextBinder = new InjectionBinder();
            }
        }

        public override void AddContext(Context context)
        {
            base.AddContext(context);
            var crossContext = context as ICrossContextCapable;
            if (crossContext != null)
            {
                AssignCrossContext(crossContext);
            }
        }

        public void AssignCrossContext(ICrossContextCapable childContext)
        {
            childContext.injectionBinder.CrossContextBinder = injectionBinder.CrossContextBinder;
        }
    }
}
