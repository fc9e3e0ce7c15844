// Stand-in for StrangeIoC (strange.extensions.command.impl): Command, the unit of work a signal triggers.
using strange.extensions.command.api;
using strange.extensions.injector.api;

namespace strange.extensions.command.impl
{
    public class Command
    {
        /// <summary>
        /// The injection binder of the context that runs the command.
        /// </summary>
        public IInjectionBinder injectionBinder { get; set; }

        public ICommandBinder commandBinder { get; set; }

        public bool retain { get; private set; }

        internal SignalCommandBinder owner { get; set; }

        internal bool isPooled { get; set; }

        internal bool isRunning { get; set; }

        public virtual void Execute()
        {
        }

        /// <summary>
        /// Keeps the command out of its pool after Execute until Release; the next commands of
        /// the binding still run at once.
        /// </summary>
        public void Retain()
        {
            retain = true;
        }

        public void Release()
        {
            retain = false;
            if (owner != null)
            {
                owner.ReleaseCommand(this);
            }
        }
    }
}
