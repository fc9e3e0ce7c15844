/*
 * Binds game commands to signals that are fired from the cross context, and records each of those
 * signals in the injected cross-context cache. Each call to the generic helper binds one signal
 * type to one pooled, weak command and adds that signal's injected instance to the cache list.
 */
using strange.extensions.command.impl;
using strange.extensions.signal.impl;


namespace Alsanor.Hex4
{
    public class BindCrossContextToGame : Command
    {
        [Inject] public ICrossContextSignalCache crossContextSignalCache { get; set; }

        public override void Execute()
        {
            // bind Signals which should trigger from CrossContext to Game
            BindCommand<StartGameSignal, StartGame>();
            BindCommand<ResumeGameSignal, ResumeGame>();
            BindCommand<ResumeGameSafelySignal, ResumeGameSafely>();
            BindCommand<CancelGameSignal, CancelGame>();
            BindCommand<RemoveGameSignal, RemoveGame>();
            BindCommand<PauseGameSignal, PauseGame>();
            BindCommand<AddMovesSignal, AddMoves>();
            BindCommand<ClearFinishedClimbersSignal, ClearFinishedClimbers>();
            BindCommand<StartLastHurrahSignal, LastHurrahHandleItemPlacing>();
            BindCommand<CalculateObjectiveHitpointsSignal, CalculateObjectiveHitpoints>();
            BindCommand<ActivateEditorInputSignal, ActivateEditorInput>();
            BindCommand<GameLoadedSignal, Hex4AI.PlayAIRound>();
        }

        void BindCommand<TSignal, TCommand>() where TSignal : BaseSignal
            where TCommand : Command
        {
            // Pooled reuses command instances between dispatches, and Weak lets a later binding of
            // the same signal replace this one.
            commandBinder.Bind<TSignal>().To<TCommand>().Pooled().Weak();
            var signal = (BaseSignal)injectionBinder.GetInstance<TSignal>();
            crossContextSignalCache.signals.Add(signal);
        }
    }
}
