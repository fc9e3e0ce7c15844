/*
 * Strips the Image components from the map's level slots on start, and on a book click opens
 * either a picture book or the story view.
 */
using UnityEngine;
using UnityEngine.UI;
using calmefen.Base;
using calmefen;
using Alsanor.Hex4;

public class MapItemEvent : MonoBehaviour {
    
    private void Start()
    {
        var levelList = transform.Find ("LevelList");
        for(int i = levelList.childCount - 1; i >= 0; --i)
        {
            var img = levelList.GetChild (i).GetComponent<Image> ();
            if (null != img) {
                Destroy (img);
            }
        }
    }
    
    /// <summary>
    /// Opens something only when the unlock level is in the user's picture-book list and the story
    /// view is not locked. Event levels show that level's tutorial picture book files, and other
    /// levels open the story view. In every other case the click is only logged.
    /// </summary>
    public void ClickBookEvent(int unlockLevelID)
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
        
        if (ModelInstance.Instance.user.pictureBookUnlockList.Contains (unlockLevelID) && !FunctionLocker.instance.isLockedView(typeof(StoryView_UGUI)))
        {
            if (LevelType.IsEventLevel(unlockLevelID))
            {
                PictureBookConfig.PictureBookSubInfo info = PictureBookConfig.GetPictureBookByLevelID(unlockLevelID);
                UIManager.OpenUI<TutorialPictureBookView_UGUI>(new UIViewArgs.OpenTutorialPictureBookViewArg() { 
                    pictureBooksFileName = info.fileNames
                });
            }
            else
            {
                var storyView = UIManager.OpenUI<StoryView_UGUI>(new UIViewArgs.OpenStoryForWhereArg() { shouldShowBackgroudMask = true });
                GlobalGameFunction.PlayLargeViewOpenAnimation(storyView.gameObject);
            }
        }
        else
        {
            Log.Info("MapItemEvent ClickBookEvent erorr: need cleared level id=" + unlockLevelID);
        }
    }
}
