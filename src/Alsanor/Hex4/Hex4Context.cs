/*
 * StrangeIoC cross-context base that installs signal-driven command binding and leaves subclasses
 * to bind commands to two startup signals. Launch dispatches AsyncInitContextSignal, while
 * SyncInitContextSignal fires only when StartSync is called, so the two init phases run
 * separately.
 */
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.injector.api;
using strange.extensions.signal.impl;
using strange.framework.api;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    public abstract class Hex4Context : CrossContext, IHex4Context
    {
        private int _id;

        public Hex4Context(object view) : base(view)
        {
            // Random id used only by ToString to tell contexts apart in logs.
            _id = SeededRandom.NextInt(100000);
        }

        public ICommandBinder commandBinder
        {
            get;
            private set;
        }

        public void StartSync()
        {
            var syncSignal = injectionBinder.GetInstance<SyncInitContextSignal>();
            syncSignal.Dispatch();
        }

        protected override void addCoreComponents()
        {
            base.addCoreComponents();
            // Code that injects IInstanceProvider or IInjectionBinder receives this context's own
            // binder.
            injectionBinder.Bind<IInstanceProvider>().Bind<IInjectionBinder>().To(injectionBinder);

            // SignalCommandBinder lets commands be bound to Signal types such as the two init
            // signals below.
            injectionBinder.Bind<ICommandBinder>().To<SignalCommandBinder>().ToSingleton();
        }

        protected override void instantiateCoreComponents()
        {
            base.instantiateCoreComponents();
            // commandBinder stays null until this runs, so the Bind...InitContextSignal helpers
            // depend on it having run first.
            commandBinder = this.injectionBinder.GetInstance<ICommandBinder>();
        }

        public override void Launch ()
        {
            var asyncSignal = injectionBinder.GetInstance<AsyncInitContextSignal>();
            asyncSignal.Dispatch();
        }

        protected override void mapBindings()
        {
            base.mapBindings();

            BindAsyncInitCommands();
            BindSyncInitCommands();
        }

        public ICommandBinding BindAsyncInitContextSignal()
        {
            // Returns the binding so subclasses can chain commands onto the async init signal.
            return commandBinder.Bind<AsyncInitContextSignal>();
        }
        public ICommandBinding BindSyncInitContextSignal()
        {
            return commandBinder.Bind<SyncInitContextSignal>();
        }
        
        public override string ToString()
        {
            return string.Format("[Hex4Context: {0}]", _id);
        }

        protected abstract void BindAsyncInitCommands();
        protected abstract void BindSyncInitCommands();

        ~Hex4Context()
        {
            Log.Info("HEX4CONTEXT DESTRUCTOR");
        }

    }

    public class AsyncInitContextSignal : Signal
    {
    }

    public class SyncInitContextSignal : Signal
    {
    }
}
