/*
 * Loads picture-book pages from resource prefabs, stacks them under this object and plays them as
 * a story: each page types out its text, waits for a tap, then plays a Spine page-turn that
 * reveals the next page, with a callback at the end. AddPictureBook must be called for every page
 * before PlayTurnPageAnimation, because the page list and the queued steps are built from what has
 * been added so far. The coroutines and OnClickToNextPage share _currentAnimationStatus and
 * _currentPageIndex to pass taps into the running sequence. OnDestroy stops the sequence, restores
 * the music that was playing before, and unloads every loaded resource path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using calmefen;
using Alsanor.Hex4;

public class PictureBookAnimationInfo : MonoBehaviour
{
    public Spine.Unity.SkeletonGraphic spineTarget;
    public GameObject content;
    public LimitVisibleCharacters limitVisibleCharacters;
    [HideInInspector]
    public string fileName = string.Empty;

    void Start()
    {
        // Instantiate appends "(Clone)" to the object name, so removing it makes the prefab name
        // the localization key; for example an instance named "Page2(Clone)" looks up "Page2".
        limitVisibleCharacters.GetComponent<UnityEngine.UI.Text>().text = calmefen.Base.Localization.GetText(gameObject.name.Remove("(Clone)"),string.Empty);
    }
}

public class PictureBooksAnimation : MonoBehaviour
{
    public UnityEngine.UI.Button buttonClickToNextPage;

    SequeueEvent _currentSequeueEvent;
    /// <summary>
    /// Pages in the order they were added; index 0 is the first page shown.
    /// </summary>
    List<PictureBookAnimationInfo> _pictureBooksAnimator = new List<PictureBookAnimationInfo>();
    int _currentPageIndex;
    /// <summary>
    /// Written by the waiting coroutines and read by OnClickToNextPage, so a tap does different
    /// things while text is typing and after it has finished.
    /// </summary>
    AnimationStatus _currentAnimationStatus;
    /// <summary>
    /// Music to restore on destroy; it stays Null until PlayTurnPageAnimation records the current
    /// stream, so nothing is restored if the story never played.
    /// </summary>
    MusicStreamId _oldMusicID = MusicStreamId.Null;
    List<string> loadPicturePaths = new List<string>();

    void OnDestroy()
    {
        if (_currentSequeueEvent != null)
        {
            _currentSequeueEvent.StopEvent();
        }
        if (_oldMusicID != MusicStreamId.Null)
        {
            ModelInstance.Instance.audioService.Crossfade(_oldMusicID);
        }
        
        // Walks backwards, so resources are unloaded in the reverse order of loading.
        for(int i = loadPicturePaths.Count - 1; i >= 0;i--)
            ExtensionsClassUnity.UnloadAssetBundleResources(loadPicturePaths[i],true);
    }

    /** 添加一个绘本 */
    public void AddPictureBook(string pictureBookPath)
    {
        string resourcePath = "Kikirara/PictureBooks/Spine_Prefab/" + pictureBookPath;

        // The path is recorded before loading so OnDestroy unloads it along with the others.
        loadPicturePaths.Add(resourcePath);

        var bookPrefab = calmefen.ResourcesEx.LoadResourcesOrLocal<GameObject>(resourcePath);
        var bookObject = GameObject.Instantiate(bookPrefab);
        var bookInfo = bookObject.GetComponent<PictureBookAnimationInfo>();
        bookInfo.fileName = pictureBookPath;

        // The Spine target stays hidden until a page-turn animation is played on it.
        bookInfo.spineTarget.gameObject.SetActive(false);
        _pictureBooksAnimator.Add(bookInfo);

        bookObject.ChangeParentLocalPosition(gameObject);
        // Each new page goes behind the earlier ones, so the first page added is drawn on top and
        // turning it reveals the page beneath.
        bookObject.transform.SetAsFirstSibling();

        // Only the first page shows text at once; the text of later pages is switched on by
        // InitPicutreBook when their turn comes.
        if (_pictureBooksAnimator.Count > 1)
        {
            bookInfo.limitVisibleCharacters.gameObject.SetActive(false);
        }
    }

    /** 翻动绘本动画 */
    public void PlayTurnPageAnimation(System.Action playAllEndCallBack = null)
    {
        if (_pictureBooksAnimator.Count == 0)
        {
            Log.Error("PictureBookAnimation RunTurnPageAnimation error: no picturebook");
            return;
        }

        _currentPageIndex = 0;
        // Remembered so OnDestroy can crossfade back to it after the story music.
        _oldMusicID = ModelInstance.Instance.audioService.GetCurrentMusicStreamID();
        ModelInstance.Instance.audioService.Crossfade(MusicStreamId.Story);

        // A single page has no tap or page turn: the callback runs right away and the next-page
        // button is hidden.
        if (_pictureBooksAnimator.Count == 1)
        {
            StartCoroutine(AllPictureAnimationEnd(playAllEndCallBack));
            return;
        }

        buttonClickToNextPage.gameObject.SetActive(true);
        _currentSequeueEvent = new SequeueEvent();

        // For three pages the queue is: show 0, type 0, tap, turn 0, show 1, type 1, tap, turn 1,
        // show 2, type 2, tap, then the end step. The last page gets no turn step because there is
        // no page behind it.
        for (int index = 0; index < _pictureBooksAnimator.Count; ++index)
        {
            var bookInfo = _pictureBooksAnimator[index];

            // 显示绘本
            _currentSequeueEvent
                .AppendEvent(InitPicutreBook(bookInfo, index))
                .AppendEvent(WaitForTextWriteAnimationEnd(bookInfo, index));

            if (index != _pictureBooksAnimator.Count - 1)
            {
                // 等待玩家点击
                _currentSequeueEvent.AppendEvent(WaitForTapInput())
                    // 播放转页动画
                .AppendEvent(RunTurnPageAnimation(index));
            }
            else
            {
                // 等待玩家点击
                _currentSequeueEvent.AppendEvent(WaitForTapInput());
            }
        }

        _currentSequeueEvent.AppendEvent(AllPictureAnimationEnd(playAllEndCallBack));
        _currentSequeueEvent.Run();
    }

    public void PlayCurrentPageTurnAnimation(System.Action playAllEndCallBack = null)
    {
        if(_currentPageIndex < 0 || _currentPageIndex > _pictureBooksAnimator.Count - 1)
        {
            Log.Error("PictureBookAnimation PlayCurrentPageTurnAnimation error: out of range, index=" + _currentPageIndex);
            return;
        }

        // Only the current page stays active, so the turn animation does not uncover any other
        // page.
        for (int index = 0; index < _pictureBooksAnimator.Count; ++index)
        {
            if (index != _currentPageIndex)
            {
                _pictureBooksAnimator[index].gameObject.SetActive(false);
            }
        }

        var bookInfo = _pictureBooksAnimator[_currentPageIndex];

        PlayOnceTurnPageAnimation(bookInfo);

        // The callback is attached to the end of the current page's Spine animation, not called at
        // once.
        if(playAllEndCallBack != null)
        {
            bookInfo.spineTarget.OnSpineAnimationEndCallBack(playAllEndCallBack);
        }
    }

    public void OnClickToNextPage()
    {
        // A tap has already been taken for this page; further taps are ignored until the next page
        // starts waiting again.
        if (_currentAnimationStatus == AnimationStatus.TapPictureBook)
        {
            return;
        }

        if (_currentAnimationStatus == AnimationStatus.WaitWriteAnimation)
        {
            if (_currentPageIndex < 0 || _currentPageIndex > _pictureBooksAnimator.Count - 1)
            {
                Log.Error("PictureBooksAnimation OnClickToNextPage error: out of range, index=" + _currentPageIndex);
                return;
            }

            PictureBookAnimationInfo currentBookInfo = GetCurrentPictureBookAnimationInfo();
            Typewriter currentBookTypewriter = currentBookInfo.limitVisibleCharacters.GetComponent<Typewriter>();
            // While text is still typing, a tap only skips the typewriter to the end; it does not
            // advance the page.
            currentBookTypewriter.skip = true;
        }
        else if (_currentAnimationStatus == AnimationStatus.WriteAnimationEnd)
        {
            // Setting this status is what releases the WaitUntil in WaitForTapInput.
            _currentAnimationStatus = AnimationStatus.TapPictureBook;
        }
    }

    public string GetCurrentPictureBookFileName()
    {
        // Returns an empty string instead of throwing when the index is outside the list.
        return _currentPageIndex >= 0 && _currentPageIndex < _pictureBooksAnimator.Count ? _pictureBooksAnimator[_currentPageIndex].fileName : string.Empty;
    }

    public void PauseCurrentTextWritterAnimation()
    {
        PictureBookAnimationInfo currentBookInfo = GetCurrentPictureBookAnimationInfo();
        // Deactivates the current page's text object; ResumeCurrentTextWritterAnimation
        // reactivates it.
        currentBookInfo.limitVisibleCharacters.gameObject.SetActive(false);
    }

    public void ResumeCurrentTextWritterAnimation()
    {
        PictureBookAnimationInfo currentBookInfo = GetCurrentPictureBookAnimationInfo();
        currentBookInfo.limitVisibleCharacters.gameObject.SetActive(true);
    }

    public void SetAllPictureBooksActive(bool isActive)
    {
        for (int index = 0; index < _pictureBooksAnimator.Count; ++index)
        {
            var bookObject = _pictureBooksAnimator[index].gameObject;
            bookObject.SetActive(isActive);
        }
    }

    public void SetCurrentPictureBookActive(bool isActive)
    {
        var bookInfo = GetCurrentPictureBookAnimationInfo();
        // Does nothing when the index is out of range, because the getter returns null then.
        if (null != bookInfo)
        {
            bookInfo.gameObject.SetActive(isActive);
        }
    }

    PictureBookAnimationInfo GetCurrentPictureBookAnimationInfo()
    {
        PictureBookAnimationInfo ret = null;
        if (_currentPageIndex < 0 || _currentPageIndex > _pictureBooksAnimator.Count - 1)
        {
            return null;
        }

        ret = _pictureBooksAnimator[_currentPageIndex];
        return ret;
    }

    IEnumerator InitPicutreBook(PictureBookAnimationInfo PictureBookAnimationInfo, int bookIndex)
    {
        // Turns on the page's text object so its typewriter can begin; the yield hands the rest of
        // the frame to the next step.
        PictureBookAnimationInfo.limitVisibleCharacters.gameObject.SetActive(true);
        yield return 0;
    }

    IEnumerator WaitForTextWriteAnimationEnd(PictureBookAnimationInfo PictureBookAnimationInfo, int bookIndex)
    {
        // From here until all characters are visible, taps set the typewriter's skip flag.
        _currentAnimationStatus = AnimationStatus.WaitWriteAnimation;
        var textComponentTmp = PictureBookAnimationInfo.limitVisibleCharacters.GetComponent<UnityEngine.UI.Text>();
        yield return new WaitUntil(() =>
        {
            // Finishes once the visible character count reaches the full text length, whether
            // typing ran to the end or was skipped.
            return PictureBookAnimationInfo.limitVisibleCharacters.visibleCharacterCount >= textComponentTmp.text.Length;
        });
    }

    IEnumerator WaitForTapInput()
    {
        // Opens the page to a tap; OnClickToNextPage then sets TapPictureBook and this wait ends.
        _currentAnimationStatus = AnimationStatus.WriteAnimationEnd;
        yield return new WaitUntil(() =>
        {
            return _currentAnimationStatus == AnimationStatus.TapPictureBook;
        });
    }

    IEnumerator RunTurnPageAnimation(int bookIndex)
    {
        if (bookIndex < 0 || bookIndex > _pictureBooksAnimator.Count - 1)
        {
            Log.Error("PictureBooksAnimation RunTurnPageAnimation error: out of range index=" + bookIndex + " count=" + _pictureBooksAnimator.Count);
            yield return 0;
        }

        var willPlayNextAnimation = false;
        var PictureBookAnimationInfoTmp = _pictureBooksAnimator[bookIndex];
        // On every page but the last, the turn starts on the current page, the index moves to the
        // next page and that page is activated so it is visible underneath.
        if (bookIndex < _pictureBooksAnimator.Count - 1)
        {
            PlayOnceTurnPageAnimation(PictureBookAnimationInfoTmp);
        
            _currentPageIndex = bookIndex + 1;
            _pictureBooksAnimator[_currentPageIndex].gameObject.SetActive(true);
        }

        // The step waits for the current page's Spine animation to end before the sequence goes on
        // to the next page.
        PictureBookAnimationInfoTmp.spineTarget.OnSpineAnimationEndCallBack(() =>
        {
            willPlayNextAnimation = true;
        });

        yield return new WaitUntil(() =>
        {
            return willPlayNextAnimation;
        });
    }

    Spine.TrackEntry PlayOnceTurnPageAnimation(PictureBookAnimationInfo bookInfo)
    {
        // Plays a one-shot clone of the "page" animation on the "page1_bone" bone inside the page
        // content, then scales the page to zero after 0.8 seconds so it disappears as the turn
        // completes.
        var imageTurnPage = bookInfo.spineTarget.PlayCloneSpineAnimationSafe("page", "page1_bone", false, bookInfo.content);
        imageTurnPage.followLocalScaleY = false;
        InvokeS.Run(()=> bookInfo.transform.localScale = Vector3.zero, 0.8f);

        // Returns the entry on track 0 of the page's own Spine state.
        return bookInfo.spineTarget.AnimationState.GetCurrent(0);
    }

    IEnumerator PictureBookAnimationEnd()
    {
        _currentSequeueEvent = null;
        yield return 0;
    }
    IEnumerator AllPictureAnimationEnd(System.Action playAllEndCallBack)
    {
        if(playAllEndCallBack != null)
        {
            // The callback runs before the next-page button is hidden.
            playAllEndCallBack();
        }
        buttonClickToNextPage.gameObject.SetActive(false);
        yield return 0;
    }

    /// <summary>
    /// Status values in the order one page passes through them: typing, waiting for a tap, tapped.
    /// </summary>
    public enum AnimationStatus
    {
        None = 0,
        WaitWriteAnimation = 1,
        WriteAnimationEnd = 2,
        TapPictureBook = 3,
    }
}
