using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Binds the app commands whose signals are dispatched but bound nowhere else. The signals are
    /// cross-context, so dispatches from the level's context reach these commands too.
    /// GatherAppTrackingData is bound first: every Track* command injects its signal. The life
    /// cycle service is handed the background signals it dispatches.
    /// </summary>
    public class InjectCommand_UGUI : Command
    {
        public override void Execute()
        {
            commandBinder.Bind<GatherAppTrackingDataSignal>().To<GatherAppTrackingData>().Pooled();
            commandBinder.Bind<HandleMatchEndSignal>().To<HandleMatchEnd>().Pooled();
            commandBinder.Bind<TrackSignal>().To<Track>().Pooled();
            commandBinder.Bind<TrackFunnelSignal>().To<TrackFunnel>().Pooled();
            commandBinder.Bind<TrackBoostSignalCrossContex>().To<TrackBoosts>().Pooled();
            commandBinder.Bind<AwakeFromBackgroundSignal>().To<AwakeFromBackground>().Pooled();
            injectionBinder.Bind<GoToBackgroundSignal>().ToSingleton();

            ILifeCycleService lifeCycle = injectionBinder.GetInstance<ILifeCycleService>();
            lifeCycle.awakeFromBackgroundSignal = injectionBinder.GetInstance<AwakeFromBackgroundSignal>();
            lifeCycle.goToBackgroundSignal = injectionBinder.GetInstance<GoToBackgroundSignal>();
        }
    }
}
