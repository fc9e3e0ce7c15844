/*
 * Shows a story picture book as a popup. On open it switches music to the story stream, loads the
 * listed picture-book prefabs into the animation component, opens the Spine book, reveals the
 * current page and starts its turn. Opening and closing are chained through InvokeSequeueEvent as
 * coroutine steps, and their waits set the pacing. ShowSpineTurnPageAnimation keeps the open/close
 * panel and the button panel in opposite states, so visible buttons mark a fully open book. The
 * share button captures the screen to a file and opens a share view for the current picture book.
 */
using calmefen;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Alsanor.Hex4;

public class StoryPopupView_UGUI : MonoBehaviour
{
    public SkeletonGraphic spinePictureBook;
    public PictureBooksAnimation pictureBooksAnimation;
    public GameObject panelButtons;
    public GameObject panelPicutreBookOpenClose;

    public Image imageBackground;

    UIViewArgs.OpenStoryPopupViewArg openArg;

    void OnUIOpen(calmefen.Base.BaseEventArg arg)
    {
        openArg = arg as UIViewArgs.OpenStoryPopupViewArg;
        RefreshView(arg);
    }

    public void WillUIPopup(calmefen.Base.BaseEventArg arg)
    {
        // Buttons are only visible once the book is open, so another popup closes the book only
        // from that state and never mid-animation.
        if (panelButtons.activeInHierarchy)
        {
            OnClickCloseButton();
        }
    }

    public void OnClickShareButton()
    {
        // Input stays locked for 0.8 seconds while the screenshot coroutine runs over the next
        // frames.
        BlockInput.Instance.LockUI(0.8f);
        StartCoroutine(TakeScreenshot());
    }

    IEnumerator TakeScreenshot()
    {
        Camera uiCamera = Camera.main;
        // The search stops at the first camera tagged UICamera. If no camera has the tag, uiCamera
        // ends as the last entry of Camera.allCameras.
        for (int i = 0; i < Camera.allCamerasCount; ++i)
        {
            uiCamera = Camera.allCameras[i];
            if (uiCamera.tag == "UICamera")
            {
                break;
            }
        }

        var width = Screen.width;
        var height = Screen.height;

        // Reading pixels before the frame has finished rendering would capture an incomplete
        // image.
        yield return new WaitForEndOfFrame();

        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        // The full screen is encoded as JPG and written to the path given by the Pitaya screenshot
        // helper, before the share view opens.
        var screenshot = tex.EncodeToJPG();
        string filePath = Pitaya.Services.PitayaService.ScreenshotFileName();
        System.IO.File.WriteAllBytes(filePath, screenshot);

        // Waits one more frame after the file write before looking up the current book.
        yield return null;

        var pictureBookFileName = pictureBooksAnimation.GetCurrentPictureBookFileName();
        // Without a current picture-book file name, the share view is not opened and only an error
        // is logged.
        if (string.IsNullOrEmpty(pictureBookFileName))
        {
            Log.Error("StoryPopupView_UGUI TakeScreenshot error: not found current picturebook file name");
        }
        else
        {
            calmefen.UIManager.OpenUI<GameTaskShareView_UGUI>(new UIViewArgs.OpenPictureShareViewArg()
            {
                pictureBookFileName = pictureBookFileName
            });
        }
    }

    public void OnClickCloseButton()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton);
        ModelInstance.Instance.audioService.StopMusic();
        // Closing runs three steps in order: play the book open animation in reverse, turn the
        // story view's page back, then close this view.
        this.InvokeSequeueEvent(PlayPictureBookCloseAnimation(),PlayStoryViewBackAnimation(),CloseStoryView());
    }

    public void LargeViewClose()
    {
        calmefen.UIManager.CloseUI<StoryPopupView_UGUI>(null);
    }

    void RefreshView(calmefen.Base.BaseEventArg arg)
    {
        // If story music is already the current stream, it is resumed before the crossfade to the
        // story stream.
        if (ModelInstance.Instance.audioService.GetCurrentMusicStreamID() == MusicStreamId.Story)
        {
            ModelInstance.Instance.audioService.GoonPlayMusic();
        }
        ModelInstance.Instance.audioService.Crossfade(MusicStreamId.Story);
        // args is null when arg is another type, yet InitedPictureBooks reads its
        // pictureBookInfos.
        var args = arg as UIViewArgs.OpenStoryPopupViewArg;
        // Opening runs three consecutive steps: load the books, play the open animation, then
        // start the page.
        this.InvokeSequeueEvent(InitedPictureBooks(args), PlayPictureBookOpenAnimation(),PlayPictureBookAnimation());
    }

    IEnumerator InitedPictureBooks(UIViewArgs.OpenStoryPopupViewArg arg)
    {
        // Every file name of every sub info becomes a picture book, added in list order.
        for (int i = 0; i < arg.pictureBookInfos.Count; ++i)
        {
            PictureBookConfig.PictureBookSubInfo info = arg.pictureBookInfos[i];
            for (int j = 0; j < info.fileNames.Count; ++j)
            {
                string prefabName = info.fileNames[j];
                pictureBooksAnimation.AddPictureBook(prefabName);
            }
        }
        // Everything is hidden while the book is set up: the open/close panel shows, the buttons
        // and books hide, the text writer pauses and the Spine book hides. The 0.7-second wait
        // then delays the open step.
        ShowSpineTurnPageAnimation(true);
        pictureBooksAnimation.SetAllPictureBooksActive(false);
        pictureBooksAnimation.PauseCurrentTextWritterAnimation();
        spinePictureBook.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.7f);
    }

    IEnumerator PlayPictureBookOpenAnimation()
    {
        // Opens this view through UIManager before the Spine book is activated.
        calmefen.UIManager.OpenUI<StoryPopupView_UGUI>();
        spinePictureBook.gameObject.SetActive(true);
        spinePictureBook.timeScale = 1f;
        var entryTmp = GlobalGameFunction.PlaySpineAnimationSafe(spinePictureBook, "menu_book_open", false);
        // The current page becomes visible 1.5 seconds into the open animation, while this step
        // keeps waiting for the Spine entry to complete.
        InvokeS.Run(() => {
            pictureBooksAnimation.SetCurrentPictureBookActive(true);
        },1.5f);
        yield return new WaitUntil(() => {
            return entryTmp.IsComplete;
        });
    }

    IEnumerator PlayPictureBookAnimation()
    {
        pictureBooksAnimation.ResumeCurrentTextWritterAnimation();
        // Hiding the open/close panel also shows the buttons, which marks the book as open for
        // WillUIPopup.
        ShowSpineTurnPageAnimation(false);
        pictureBooksAnimation.PlayTurnPageAnimation(null);
        yield return 0;
    }

    IEnumerator PlayPictureBookTurnPageAnimation()
    {
        ShowSpineTurnPageAnimation(true);
        // The open/close panel takes the book's place in the sibling order so the page turn draws
        // in that slot. Although this step finishes after 0.2 seconds, the delayed callback runs
        // at 0.8 seconds, moving the book to the panel's index and hiding all books.
        panelPicutreBookOpenClose.transform.SetSiblingIndex(pictureBooksAnimation.transform.GetSiblingIndex());
        pictureBooksAnimation.PlayCurrentPageTurnAnimation(null);

        InvokeS.Run(() => {
            pictureBooksAnimation.transform.SetSiblingIndex(panelPicutreBookOpenClose.transform.GetSiblingIndex());
            pictureBooksAnimation.SetAllPictureBooksActive(false);
        }, 0.8f);
        yield return new WaitForSeconds(0.2f);
    }

    IEnumerator PlayPictureBookCloseAnimation()
    {
        ShowSpineTurnPageAnimation(true);
        pictureBooksAnimation.gameObject.SetActive(false);
        imageBackground.gameObject.SetActive(false);
        // A negative timeScale plays the same open animation backwards. The step waits a fixed 2.6
        // seconds rather than for the entry to complete.
        spinePictureBook.timeScale = -1f;
        var entryTmp = GlobalGameFunction.PlaySpineAnimationSafe(spinePictureBook, "menu_book_open", false);
        yield return new WaitForSeconds(2.6f);
    }

    IEnumerator PlayStoryViewBackAnimation()
    {
        // Plays the story view's backward page turn on its front catalog without changing that
        // view's page index.
        calmefen.UIManager.GetUIComponent<StoryView_UGUI>().RunTurnPageAnimationWithoutData(true);
        yield return new WaitForSeconds(0.5f);
    }

    IEnumerator CloseStoryView()
    {
        LargeViewClose();
        yield return 0;
    }

    /// <summary>
    /// The panel and the buttons are always set to opposite states.
    /// </summary>
    void ShowSpineTurnPageAnimation(bool isShow)
    {
        panelPicutreBookOpenClose.gameObject.SetActive(isShow);
        panelButtons.SetActive(!isShow);
    }
}
