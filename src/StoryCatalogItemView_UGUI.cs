/*
 * One chapter row in the story catalog. UpdateItem stores the picture-book entry and builds a
 * label from the chapter number and the theme name. A click collects the books the user has
 * unlocked and opens the story popup with them.
 */
using calmefen.Base;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Hex4;

public class StoryCatalogItemView_UGUI : MonoBehaviour {
    public Text textCatalog;

    private PictureBookConfig.PictureBookInfo _pictureBookInfo;

    /// <summary>
    /// 更新数据
    /// </summary>
    /// <param name="prevItem"></param>
    /// <param name="info"></param>
    public void UpdateItem(StoryCatalogItemView_UGUI prevItem, PictureBookConfig.PictureBookInfo info)
    {
        _pictureBookInfo = info;
        // The chapter text is formatted from the theme id.
        string chapter = "story_chapter".LocalizationGettextFormat(info.themeID);
        var theme = ModelInstance.Instance.themeLevelList.getThemeByID(info.themeID);
        string themeDes = string.Empty;
        // A missing theme is logged and shown with a fallback label rather than stopping the
        // update.
        if (theme == null)
        {
            Log.Error("StoryCatalogItemView_UGUI UpdateItem error: not find theme by id=" + info.themeID);
            themeDes = "missing theme";
        }
        else
        {
            themeDes = theme.themeName.LocalizationGettext();
        }

        // The combined label is passed through localization once more.
        textCatalog.text = (chapter + themeDes).LocalizationGettext();
    }

    public void OnClickCatalog()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);

        Loom.QueueOnMainThreadForDefaultButton(() =>
        {
            var args = new UIViewArgs.OpenStoryPopupViewArg();
            var user = ModelInstance.Instance.user;
            // Only books whose unlockLevelID appears in the user's unlock list are passed on, so
            // the popup can receive an empty list.
            for (int i = 0; i < _pictureBookInfo.books.Count; ++i)
            {
                var bookInfo = _pictureBookInfo.books[i];
                if (user.pictureBookUnlockList.Contains(bookInfo.unlockLevelID))
                {
                    args.pictureBookInfos.Add(bookInfo);
                }
            }
            //隐藏翻书
            UIManager.GetUIComponent<StoryView_UGUI>().RunTurnPageAnimationWithoutData(false);
            // Hides the page-turn animation first, then opens the popup and the story view in that
            // order.
            UIManager.OpenUI<StoryPopupView_UGUI>(args);
            UIManager.OpenUI<StoryView_UGUI>();
        });
    }
}
