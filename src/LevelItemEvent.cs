/*
 * Opens the level start view when a level button on a map is clicked, but only if that level is
 * reachable. The button's transform name is parsed as the level ID. curEventMapId, set when the
 * event map builds the button, selects the event whose start level and progress decide whether the
 * level is reachable.
 */
using UnityEngine;
using UnityEngine.UI;
using calmefen;
using Alsanor.Hex4;

public class LevelItemEvent : MonoBehaviour
{

    [SerializeField]
    public int curEventMapId;

    public void ClickEvent ()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
        
        // Runs through the Loom button queue. If the name is not an integer, TryParse sets
        // stageNum to 0, so the -1 default never survives.
        Loom.QueueOnMainThreadForDefaultButton(delegate { 
            var stageNum = -1;
            int.TryParse (transform.name, out stageNum);
            
            var level = stageNum;
            if (LevelType.IsEventLevel(level))
            {
                int eventMinLevel = 0;
                foreach (var item in ModelInstance.Instance.activityConfigService.currentOpendEventMaps)
                {
                    var eventMapStorage = item.arg.Split(',');
                    var mapId = eventMapStorage[0].ToInt();
                    if (mapId == curEventMapId)
                    {
                        eventMinLevel = item.startLevelID;
                    }
                }
                
                var maxEventLevelIndex = ModelInstance.Instance.user.GetMaxEventLevelIndex(curEventMapId);
                // An event level opens when it is at most one past the highest reached index; for
                // example, index 5004 allows levels up to 5005. When the index is 0, the event's
                // start level is allowed as well.
                if (maxEventLevelIndex + 1 >= stageNum || (maxEventLevelIndex == 0 && stageNum == eventMinLevel))
                {
                    ModelInstance.Instance.levelListService.currentLevelIndex = stageNum;
                    UIManager.OpenUI<MapLevelStartView_UGUI> (new UIViewArgs.OpenMapLevelSelectArgs () {
                        level = level,
                    });
                }
            }
            
            // Checked separately from the event branch. Main levels open up to
            // maxWillClearLevelID, or level 1 on a new save where that value is 0.
            if (LevelType.IsMainLevel(level))
            {
                if (ModelInstance.Instance.user.maxWillClearLevelID >= stageNum || (ModelInstance.Instance.user.maxWillClearLevelID == 0 && stageNum == 1))
                {
                    ModelInstance.Instance.levelListService.currentLevelIndex = stageNum;
                    UIManager.OpenUI<MapLevelStartView_UGUI> (new UIViewArgs.OpenMapLevelSelectArgs () {
                        level = level,
                    });
                }
            }
        });
    }

    /// <summary>
    /// Opens the story view with a background mask unless FunctionLocker locks it, then plays the
    /// large-view open animation.
    /// </summary>
    public void ClickBookEvent()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
        if (!FunctionLocker.instance.isLockedView(typeof(StoryView_UGUI)))
        {
            var storyView = UIManager.OpenUI<StoryView_UGUI>(new UIViewArgs.OpenStoryForWhereArg() { shouldShowBackgroudMask = true });
            GlobalGameFunction.PlayLargeViewOpenAnimation(storyView.gameObject);
        }
    }
}
