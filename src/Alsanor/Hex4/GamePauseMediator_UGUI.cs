/*
 * Decides what closing the pause view to quit a level means: if the round already has moves, the
 * level is recorded as a defeat and the defeat view opens; otherwise a quit-level event is raised.
 */
namespace Alsanor.Hex4 {
    public class GamePauseMediator_UGUI : IMediator_UGUI {

        private static GamePauseMediator_UGUI _instance = null;

        public static GamePauseMediator_UGUI Instance {
            get {
                // Created on first access and reused by every later call.
                if (_instance == null) {
                    _instance = new GamePauseMediator_UGUI();
                }

                return _instance;
            }
        }

        [Inject]
        public IUIState uiState {
            get; set;
        }

        [Inject]
        public IRound round {
            get; set;
        }

        public void OnRegister() {
            this.AddEvent<UIViewArgs.ClosePauseViewWithQuitLevel>(OnClosePauseViewWithQuitLevelCallBack);
        }

        public void OnRemove() {
            this.RemoveAllEvent();
        }

        public void OnClosePauseViewWithQuitLevelCallBack(object sender, calmefen.Base.BaseEventArg arg) {
            // Any move count above zero counts as played, so quitting after a single move still
            // records a defeat.
            if (round.moves > 0) {
                uiState.levelInfo.levelState = (int)UIState.LevelInfo.LevelState.Defeat;
                calmefen.UIManager.OpenUI<DefeatView_UGUI>();
            } else {
                this.InvokeEvent(new GamingEventArgs.QuitLevelArg());
            }
        }

    }
}
