// Stand-in for StrangeIoC (strange.extensions.context.impl): Context, the synchronous start-up sequence of a context.
using strange.framework.api;

namespace strange.extensions.context.impl
{
    public class Context : IBinder
    {
        /// <summary>
        /// The context the later ones join. It is replaced once its view is destroyed; tests set
        /// it to null to start fresh.
        /// </summary>
        public static Context firstContext;

        protected object contextView;

        /// <summary>
        /// Runs the whole start-up at once: join or become the first context, then
        /// addCoreComponents, instantiateCoreComponents, mapBindings, postBindings and Launch.
        /// </summary>
        public Context(object view)
        {
            contextView = view;
            if (firstContext == null || IsGone(firstContext.GetContextView()))
            {
                firstContext = this;
            }
            else
            {
                firstContext.AddContext(this);
            }
            addCoreComponents();
            Start();
        }

        public object GetContextView()
        {
            return contextView;
        }

        public virtual void AddContext(Context context)
        {
        }

        public virtual void Launch()
        {
        }

        protected virtual void Start()
        {
            instantiateCoreComponents();
            mapBindings();
            postBindings();
            Launch();
        }

        protected virtual void addCoreComponents()
        {
        }

        protected virtual void instantiateCoreComponents()
        {
        }

        protected virtual void mapBindings()
        {
        }

        protected virtual void postBindings()
        {
        }

        static bool IsGone(object view)
        {
            // UnityEngine.Object's == treats a destroyed object as null.
            var unityObject = view as UnityEngine.Object;
            if (unityObject is not null)
            {
                return unityObject == null;
            }
            return view == null;
        }
    }
}
