/*
 * Once level loading completes, swaps the loading screen for the in-game skill and HUD views,
 * hiding the loading view only when an instance of it exists.
 */
namespace Alsanor.Hex4 {
    public class MapLevelStartMediator_UGUI : IMediator_UGUI {

        public void OnRegister() {
            this.AddEvent<UIEventArgs.LoadLevelCompleteArg>(ShowHudSkillView);
        }

        public void OnRemove() {
            this.RemoveAllEvent();
        }

        private void ShowHudSkillView(object sender, calmefen.Base.BaseEventArg arg) {
            if (calmefen.UIManager.GetUIComponent<LoadingLevelView_UGUI>(false) != null) {
                calmefen.UIManager.HideUI<LoadingLevelView_UGUI>();
            }
            calmefen.UIManager.OpenUI<GameSkillView_UGUI>();
            calmefen.UIManager.OpenUI<GameHudView_UGUI>();
        }
    }
}
