/*
 * Returns from play to the level editor: marks the editor active, removes the running game, then
 * sends the cleanup view event before the start-editor one.
 */
namespace Alsanor.Hex4
{
    using strange.extensions.command.impl;
    using Services;

    public class GoBackToEditor : Command
    {
        [Inject]
        public ILevelEditor levelEditor { get; set; }

        [Inject]
        public RemoveGameSignal removeGame { get; set; }

        [Inject]
        public ManagedViewEventSignal managedViewEvent { get; set; }

        public override void Execute()
        {
            levelEditor.isActive = true;
            removeGame.Dispatch();
            managedViewEvent.Dispatch("!RestartCleanup");
            managedViewEvent.Dispatch("!StartEditor");
        }
    }
}
