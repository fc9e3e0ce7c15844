/*
 * Plays the opening video and then hands control back. Opening records whether this is the first
 * run, repositions the skip controls for tall or wide screens and forces 60 fps, saving the old
 * rate. It loads the clip and render texture and assigns them one second later while starting the
 * story music; the end-of-video handler is attached a second after that. Natural end
 * (OnLoopPointReached) and skipping (CloseOP, also triggered by WillUIPopup) perform the same
 * teardown: restore the frame rate, close the view, then start the game on a first run or just
 * stop music otherwise.
 */
using DG.Tweening;
using calmefen;
using calmefen.Base;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Alsanor.Hex4;

public class ShowOpeningMovie_UGUI : MonoBehaviour
{
    public VideoPlayer videoTarget;
    public RawImage videoImage;

    public GameObject clickBtn;
    public GameObject skip;
    public GameObject normalImage;
    public GameObject mask;

    public GameObject SkipBtn;
    private int oldFrameRate = 60;
    bool isFirst = true;


    public void OnUIOpen(BaseEventArg arg)
    {
        // An argument of another type yields null and the next line throws NullReferenceException.
        UIEventArgs.OpeningMovieViewArg openArg = arg as UIEventArgs.OpeningMovieViewArg;
        isFirst = openArg.isFirstOpen;
        ForIphoneX();
        ForIpad();
        normalImage.SetActive(false);
        // clickBtn appears only on repeat viewings.
        clickBtn.SetActive(!isFirst);
        skip.SetActive(false);
        mask.SetActive(false);
        // Saved so both teardown paths can restore it.
        oldFrameRate = Application.targetFrameRate;
        Application.targetFrameRate = 60;
        VideoClip clip = ResourcesEx.LoadResourcesOrLocal("Kikirara/Video/opening.mp4") as VideoClip;
        RenderTexture texture = ResourcesEx.LoadResourcesOrLocal("Kikirara/Video/video_texture") as RenderTexture;
        InvokeS.Run(() =>
        {
            videoImage.texture = texture;
            videoTarget.clip = clip;
            normalImage.SetActive(true);
            PlayMovie();
            SkipBtn.SetActive(true);
        }, 1.0f);

    }

    public void OnUIClose(BaseEventArg arg)
    {
        // Releases the clip and texture assigned in the delayed callback.
        Resources.UnloadAsset(videoTarget.clip);
        Resources.UnloadAsset(videoImage.texture);
    }

    public void WillUIPopup(BaseEventArg arg)
    {
        CloseOP();
    }

    private void PlayMovie()
    {
        if (ModelInstance.Instance.audioService.cucurrentBgm != MusicStreamId.Story)
            ModelInstance.Instance.audioService.Crossfade(MusicStreamId.Story);
        else
            ModelInstance.Instance.audioService.GoonPlayMusic();

        InvokeS.Run(() =>
        {
            // The end handler is attached one second after playback setup; CloseOP removes it as
            // well.
            this.videoTarget.loopPointReached += OnLoopPointReached;
        }, 1.0f);

    }

    private void OnLoopPointReached(VideoPlayer source)
    {
        // The teardown goes through Loom's main-thread queue before touching Unity objects and the
        // UI manager.
        Loom.QueueOnMainThread(() =>
        {
            this.videoTarget.loopPointReached -= OnLoopPointReached;
            Application.targetFrameRate = oldFrameRate;
            UIManager.CloseUI<ShowOpeningMovie_UGUI>();
            if (isFirst)
            {
                ModelInstance.Instance.audioService.Crossfade(MusicStreamId.WorldMap);
                EventManager.InvokeEvent(this, new UIEventArgs.StartGameArg());
            }
            else
            {
                ModelInstance.Instance.audioService.StopMusic();
            }
        });
    }

    public void showSkipBtn()
    {
        skip.SetActive(true);
    }

    /// <summary>
    /// Shows the mask and stops music at once, then runs the end-of-video teardown 0.5 s later.
    /// </summary>
    public void CloseOP()
    {
        Debug.Log("点击了skip");
        mask.SetActive(true);
        ModelInstance.Instance.audioService.StopMusic();
        InvokeS.Run(() =>
        {
            this.videoTarget.loopPointReached -= OnLoopPointReached;
            Application.targetFrameRate = oldFrameRate;
            UIManager.CloseUI<ShowOpeningMovie_UGUI>();
            if (isFirst)
            {
                ModelInstance.Instance.audioService.Crossfade(MusicStreamId.WorldMap);
                EventManager.InvokeEvent(this, new UIEventArgs.StartGameArg());
            }
            else
            {
                ModelInstance.Instance.audioService.StopMusic();
            }
        }, 0.5f);
    }

    private void ForIphoneX()
    {
        // Integer division: 2436 / 1125 gives 2 and matches, while 1920 / 1080 gives 1 and does
        // not.
        if (Screen.height / Screen.width >= 2)
        {
            skip.GetComponent<RectTransform>().anchoredPosition = new Vector3(460, 1092, 0);
            mask.GetComponent<RectTransform>().anchoredPosition = new Vector3(460, 1092, 0);
        }
    }

    private void ForIpad()
    {
        // Float ratio: 2048 / 1536 ≈ 1.33 matches; no screen can satisfy both this and the ≥ 2
        // check.
        if (((float)Screen.height / Screen.width) <= 1.4f)
        {
            skip.GetComponent<RectTransform>().anchoredPosition = new Vector3(630f, 892f, 0f);
            mask.GetComponent<RectTransform>().anchoredPosition = new Vector3(630f, 892f, 0f);

        }
    }
}
