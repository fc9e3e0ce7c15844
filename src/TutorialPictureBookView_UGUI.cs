/*
 * Plays the tutorial picture-book sequence. The book's spine clip opens first, and the pages and
 * background appear on timers. When the pages finish turning, the same clip runs again with
 * timeScale -1 before the tutorial advances. isPicturenBookAnimationEnd gates
 * UITutorialView_UGUI.GoOnTutorialStep, so this step cannot be passed until that last clip ends.
 * After that, a one-time evaluate prompt may open.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;
using calmefen;
using calmefen.Base;
using Alsanor.Hex4;

public class TutorialPictureBookView_UGUI : MonoBehaviour
{
    public SkeletonGraphic spinePictureBook;
    public Image imageBackground;
    public PictureBooksAnimation pictureBooksAnimation;
    public bool isPicturenBookAnimationEnd { get; private set; }

    public void OnUIOpen(BaseEventArg arg)
    {
        RefreshView(arg);
    }

    private void RefreshView(BaseEventArg arg)
    {
        var argInfo = arg as UIViewArgs.OpenTutorialPictureBookViewArg;
        isPicturenBookAnimationEnd = false;
        for (int i = 0; i < argInfo.pictureBooksFileName.Count; i++)
        {
            pictureBooksAnimation.AddPictureBook(argInfo.pictureBooksFileName[i]);
        }
        // Runs when page turning ends. It hides the pages and background and shows the spine book
        // again for its final clip.
        pictureBooksAnimation.PlayTurnPageAnimation(() =>
        {
            pictureBooksAnimation.gameObject.SetActive(false);
            spinePictureBook.gameObject.SetActive(true);
            spinePictureBook.timeScale = -1;
            GlobalGameFunction.PlaySpineAnimationSafe(spinePictureBook, "map_book_open", false);
            GlobalGameFunction.OnSpineAnimationEndCallBack(spinePictureBook, () =>
            {
                isPicturenBookAnimationEnd = true;
                // Advancing first matters. If this was the last step, CompleteTutorial clears
                // UITutorialView_UGUI.isTutorial, which CheckOpenEvaluateView needs to be false
                // before it shows the prompt.
                UIManager.GetUIComponent<UITutorialView_UGUI>(false).GoOnTutorialStep();
                CheckOpenEvaluateView();
            });
            imageBackground.gameObject.SetActive(false);
        });
        // Pages start hidden and appear after a delay of 1.2, and the background after 2.0.
        // Meanwhile the forward clip plays and then hides the spine.
        pictureBooksAnimation.gameObject.SetActive(false);
        imageBackground.gameObject.SetActive(false);
        InvokeS.Run(() =>
        {
            pictureBooksAnimation.gameObject.SetActive(true);
        }, 1.2f);
        imageBackground.gameObject.SetActive(false);
        InvokeS.Run(() =>
        {
            imageBackground.gameObject.SetActive(true);
        }, 2.0f);
        spinePictureBook.timeScale = 1;
        GlobalGameFunction.PlaySpineAnimationSafe(spinePictureBook, "map_book_open", false);
        GlobalGameFunction.OnSpineAnimationEndCallBack(spinePictureBook, () =>
        {
            spinePictureBook.gameObject.SetActive(false);
        });
    }

    private void CheckOpenEvaluateView()
    {
        // Both popup callbacks set this flag and save, so the prompt appears at most once, whether
        // it is confirmed or closed.
        if(ModelInstance.Instance.user.isOpenedEvaluateView)
        {
            return;
        }
        var clearedLevelId = ModelInstance.Instance.levelListService.currentLevelIndex;
        var settings = Alsanor.Hex4.ModelInstance.Instance.settings;
        // Example: with clearedLevelIDToEvaluate 10, a current level index of 10 or more shows the
        // prompt and 9 does not.
        if (clearedLevelId >= settings.clearedLevelIDToEvaluate && !UITutorialView_UGUI.isTutorial)
        {
            UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg
            {
                viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.Confirm,
                content = "goto_shop_evaluate",
                fontSize = 45,
                onClickConfirmOKCallBack = new System.Action(() =>
                {
                    Log.Info("open android evaluate url=" + settings.evaluateUrlAndroid);
                    Application.OpenURL(settings.evaluateUrlAndroid);
                    Alsanor.Hex4.ModelInstance.Instance.user.isOpenedEvaluateView = true;
                    Alsanor.Hex4.ModelInstance.Instance.saveUser.Dispatch(false);
                }),
                onCloseViewCallBack = new System.Action(() =>
                {
                    Alsanor.Hex4.ModelInstance.Instance.user.isOpenedEvaluateView = true;
                    Alsanor.Hex4.ModelInstance.Instance.saveUser.Dispatch(false);
                })
            });
        }
    }
}
