/*
 * Builds the game scene for a level when a load event arrives. It first caps the frame rate, then
 * waits until the puzzle effects report as preloaded before it instantiates the game prefab under
 * the object tagged GameRoot. After a half-second main-thread delay it raises the load-complete
 * event if asked to, and it dispatches the start-game signal in every case.
 */
using UnityEngine;

namespace Alsanor.Hex4 {

    public class LoadingLevelMediator_UGUI : IMediator_UGUI {

        [Inject]
        public StartGameSignal stargGameSignal {
            get; set;
        }

        public void OnRegister() {
            this.AddEvent<UIEventArgs.LoadLevelArg>(LoadLevel);
            this.AddEvent<UIEventArgs.TopBarArg>(LoadTopBar);
            this.AddEvent<UIEventArgs.BottomBarArg>(LoardBottonBar);
        }

        public void OnRemove() {
            this.RemoveAllEvent();
        }

        private static calmefen.WaitFor.EndCallBackIn chz;

        private void LoadLevel(object sender, calmefen.Base.BaseEventArg baseArg) {
            Application.targetFrameRate = 60;
            calmefen.WaitFor.Run(() => {
                return GameObjectAndAssetBundleManager.Instance.isPuzzleEffectPreloadOK;
            }, () => {
                UIEventArgs.LoadLevelArg argTmp = baseArg as UIEventArgs.LoadLevelArg;


                Transform parentContainers = GameObject.FindGameObjectWithTag("GameRoot").transform;
                GameObject prefabsObj = calmefen.ResourcesEx.LoadResourcesOrLocal("Prefabs/Game/Game") as GameObject;

                GameObject go = UnityEngine.MonoBehaviour.Instantiate(prefabsObj) as GameObject;
                // Reset after parenting so the prefab sits at the root's origin with unit scale
                // and no rotation, whatever transform it was saved with.
                go.transform.SetParent(parentContainers);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.transform.localRotation = Quaternion.identity;
                Loom.QueueOnMainThread(() => {
                    // Only auto-completing loads raise LoadLevelCompleteArg, which
                    // MapLevelStartMediator_UGUI uses to swap in the skill and HUD views; the
                    // start signal fires either way.
                    if (argTmp.shouldAutoCompleted) {
                        this.InvokeEvent(new UIEventArgs.LoadLevelCompleteArg());
                    }
                    stargGameSignal.Dispatch();
                }, 0.5f);

            }, null);

            // Runs as soon as the event is handled, not after the preload wait, so the victory
            // view loads while the level is still being built.
            calmefen.UIManager.PreloadUIOnlyOne<VictoryView_UGUI>();

        }

        private void LoadTopBar(object sender, calmefen.Base.BaseEventArg baseArg) {
        }


        private void LoardBottonBar(object sender, calmefen.Base.BaseEventArg baseArg) {
        }
    }
}
