/*
 * Handles a restart: marks the unlock state as a retry, removes the running game and dispatches
 * view events chosen by the current level's type.
 */
using UnityEngine;

//User pressed "restart"
namespace Alsanor.Hex4
{
    public class RestartLevel : strange.extensions.command.impl.Command
    {
        [Inject]
        public string screenId { get; set; }
        [Inject]
        public RemoveGameSignal removeGame { get; set; }
        [Inject]
        public ManagedViewEventSignal managedViewEvent { get; set; }
        [Inject]
        public ILevelList levelList { get; set; }
        [Inject]
        public IUser user { get; set; }
        [Inject]
        public IUIState uiState { set; get; }

        public override void Execute()
        {
            uiState.unlockLevel.state = UIState.UnlockLevel.RETRY;
            // Removal happens before the type check, so it takes place for every level type,
            // including the unsupported ones that only log an error.
            removeGame.Dispatch();

            LevelType.TypeID levelType = LevelType.GetLevelType(levelList.currentLevelIndex);
            if (levelType == LevelType.TypeID.Main)
            {
                // The cleanup event for the current screen is always sent before the restart
                // event. Main and Treasure levels both restart with !Restart, Mini with
                // !MiniRestart and Activity with !StartEventLevel.
                managedViewEvent.Dispatch(screenId + "!RestartCleanup");

                managedViewEvent.Dispatch("!Restart");
            }
            else if (levelType == LevelType.TypeID.Mini)
            {
                managedViewEvent.Dispatch(screenId + "!RestartCleanup");

                managedViewEvent.Dispatch("!MiniRestart");
            }
            else if (levelType == LevelType.TypeID.Activity)
            {
                managedViewEvent.Dispatch(screenId + "!RestartCleanup");

                managedViewEvent.Dispatch("!StartEventLevel");
            }
            else if (levelType == LevelType.TypeID.Treasure)
            {
                managedViewEvent.Dispatch(screenId + "!RestartCleanup");

                managedViewEvent.Dispatch("!Restart");
            }
            else
            {
                Debug.LogError("restart level error: unsupport type=" + levelType);
            }
        }
    }
}
