using System;
using strange.extensions.context.api;
using strange.extensions.command.api;

namespace Alsanor.Hex4
{
    public class AppContext : Hex4Context
    {
        public AppContext(object view) : base(view)
        {
        }

        /// <summary>
        /// These bindings run in the listed order during preload.
        /// </summary>
        protected override void BindAsyncInitCommands()
        {
            // define commands that run while preload process

            BindAsyncInitContextSignal()
                .To<BindCrossContextSignals>()
                .To<BindCrossContextModels>()
                .To<BindAppCommands>()
                .To<BindAppSignals>();
        }

        protected override void BindSyncInitCommands()
        {
            // define commands that run AFTER preload has been successfully executed

            BindSyncInitContextSignal()
                .To<BindServices>()
                .To<InitUser>()
                .To<InjectMediators_UGUI>()
                .To<InitialSyncData>()
                .To<InjectCommand_UGUI>();

            //fire this when the app is initialized
            commandBinder.Bind<FinishInitContextSignal>()
                .To<InitApp>();
        }

        public class FinishInitContextSignal : strange.extensions.signal.impl.Signal
        {
        }
    }
}
