/*
 * Builds the story catalog as a stack of page objects and lets the user flip through them with
 * gestures. Each page is a copy of panelCatalogModel holding up to three theme items. On open it
 * stops music, fills the pages from PictureBookConfig with themes that have at least one unlocked
 * book, and puts the opening item first on the first page created. _listviewPictureBooks holds the
 * pages, and its last entry is the one placed last in sibling order, so it is drawn in front. Page
 * turns play on that page's Animator, then swap the first and last list entries and their sibling
 * order. _isFlippingBookAnimation blocks a new turn until the current one ends, and _turnPageAngle
 * keeps a turned page's rotation for turning back.
 */
using calmefen;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Hex4;

public class StoryView_UGUI : MonoBehaviour
{
    /// <summary>
    /// Number of theme items one catalog page holds.
    /// </summary>
    readonly int MAX_PICTURE_BOOK_EACH_PAGE = 3;

    public GameObject panelCatalogModel;
    public GameObject panelCatalogs;
    public Image imageBgMask;
    public DefaultButton_UGUI closeBt;
    public GameObject openingItem;

    List<GameObject> _listviewPictureBooks = new List<GameObject>();

    bool _isFlippingBookAnimation;
    int _currentCatalogIndex;
    Vector3 _turnPageAngle = Vector3.zero;

    /// <summary>
    /// Keeps its value between openings and is only overwritten when the open argument is an
    /// OpenStoryForWhereArg.
    /// </summary>
    bool _shouldShowBackgroudMask;

    void OnUIOpen(calmefen.Base.BaseEventArg arg)
    {
        var viewArg = arg as UIViewArgs.OpenStoryForWhereArg;
        if(viewArg!=null)
        {
            _shouldShowBackgroudMask = viewArg.shouldShowBackgroudMask;
        }
        imageBgMask.gameObject.SetActive(_shouldShowBackgroudMask);

        RefreshView();
    }

    public void WillUIPopup(calmefen.Base.BaseEventArg arg)
    {
        OnClickCloseButton();
    }

    void Start()
    {
        panelCatalogModel.gameObject.SetActive(false);
    }

    public void OnClickCloseButton()
    {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton);
        // With no current music stream the previous music resumes; otherwise the world map music
        // is crossfaded in.
        if (ModelInstance.Instance.audioService.GetCurrentMusicStreamID() == MusicStreamId.Invalid)
        {
            ModelInstance.Instance.audioService.GoonPlayMusic();
        }
        else
        {
            ModelInstance.Instance.audioService.Crossfade(MusicStreamId.WorldMap);
        }
        // Without the mask, input is locked 1.4 seconds and the game menu's page turn closes this
        // view when done. With the mask, the large-view close animation runs with a 0.3-second
        // lock.
        if (!_shouldShowBackgroudMask)
        {
            closeBt.lockInputTime = 1.4f;
            calmefen.UIManager.GetUIComponent<GameMenuView_UGUI>().PlayTurnPageAnimation(true, () => {
                calmefen.UIManager.CloseUI<StoryView_UGUI>(null);
            });
            return;
        }
        else
        {
            closeBt.lockInputTime = 0.3f;
            GlobalGameFunction.PlayLargeViewCloseAnimation(gameObject);
        }
    }

    public void LargeViewClose()
    {
        openingItem.SetActive(false);
        calmefen.UIManager.CloseUI<StoryView_UGUI>(null);
    }

    public void RunAnimationTurnPrevPage()
    {
        // Turning back needs at least two pages and a current index above zero.
        if (_listviewPictureBooks.Count <= 1)
            return;

        if (_currentCatalogIndex <= 0)
            return;

        var catalogGameObjectBottom = _listviewPictureBooks[0];
        var animator = catalogGameObjectBottom.GetComponent<Animator>();
        var bottomPageContent = catalogGameObjectBottom.transform.Find("Content");

        if (_isFlippingBookAnimation)
            return;
        _isFlippingBookAnimation = true;

        _currentCatalogIndex -= 1;
        // The page at index 0 moves to the front and the front page moves to the back. The moved
        // page starts at the angle saved by the last forward turn, so turn_page_negative rotates
        // it back into place.
        _listviewPictureBooks[0].transform.SetAsLastSibling();
        _listviewPictureBooks[_listviewPictureBooks.Count - 1].transform.SetAsFirstSibling();

        _listviewPictureBooks[0].transform.eulerAngles = _turnPageAngle;
        animator.Play("turn_page_negative");

        // When the animation ends, the list entries swap to match the new sibling order, the flag
        // clears and the turned page's Content is shown.
        UnityHelper.CallOnAnimationEnd(animator, () =>
        {
            _listviewPictureBooks.SwapValue(0, _listviewPictureBooks.Count - 1);
            _isFlippingBookAnimation = false;
            bottomPageContent.gameObject.SetActive(true);
        });
    }
    public void RunAnimationTurnNextPage()
    {
        if (_listviewPictureBooks.Count <= 1)
            return;

        // The last list entry is the front page, and it is the one that turns away.
        var catalogGameObjectBottom = _listviewPictureBooks[_listviewPictureBooks.Count - 1];
        var animator = catalogGameObjectBottom.GetComponent<Animator>();

        if (_isFlippingBookAnimation)
            return;
        _isFlippingBookAnimation = true;

        // The index wraps around: with 3 pages, index 2 plus one exceeds 2 and becomes 0.
        _currentCatalogIndex += 1;
        if (_currentCatalogIndex > _listviewPictureBooks.Count - 1)
            _currentCatalogIndex = 0;

        // Plays from the start of layer 0, so a page that has turned before restarts its
        // animation.
        animator.Play("turn_page",0,0);
        UnityHelper.CallOnAnimationEnd(animator, () =>
        {
            // After the swap, index 0 is the page that just turned. Its end angle is saved for a
            // later backward turn, then it is reset to zero and sent to the back. The new last
            // entry comes to the front with its Content shown.
            _listviewPictureBooks.SwapValue(0, _listviewPictureBooks.Count - 1);

            _turnPageAngle = _listviewPictureBooks[0].transform.eulerAngles;
            var topCatalogGameObject = _listviewPictureBooks[0];
            var oldBottomCatalogGameObject = _listviewPictureBooks[_listviewPictureBooks.Count - 1];
            topCatalogGameObject.transform.eulerAngles = Vector3.zero;
            topCatalogGameObject.transform.SetAsFirstSibling();
            oldBottomCatalogGameObject.transform.SetAsLastSibling();


            var content = oldBottomCatalogGameObject.transform.Find("Content");
            content.gameObject.SetActive(true);
            _isFlippingBookAnimation = false;
        });
    }

    public void RunTurnPageAnimationWithoutData(bool isNegative)
    {
        // Plays on the front page only and leaves list order, index and the flip flag untouched.
        // An empty list would throw here.
        var catalogGameObjectBottom = _listviewPictureBooks[_listviewPictureBooks.Count - 1];
        var animator = catalogGameObjectBottom.GetComponent<Animator>();
        animator.Play(isNegative?"turn_page_negative":"turn_page");
    }

    public void OnGestureDirectionCallBack(calmefen.GestureInputController gesture)
    {
        // A left swipe turns forward and a right swipe turns back.
        if (gesture.currentGestureDirection == Direction.Left)
        {
            RunAnimationTurnNextPage();
        }

        if (gesture.currentGestureDirection == Direction.Right)
        {
            RunAnimationTurnPrevPage();
        }
    }

    void RefreshView()
    {
        ModelInstance.Instance.audioService.StopMusic();
        UpdatePictureBookCatalogs();
    }

    void UpdatePictureBookCatalogs()
    {
        List<PictureBookConfig.PictureBookInfo> infos = PictureBookConfig.GetAllPictureBookInfo();
        // Starting the counter at the maximum makes the first counted theme open a new page. For
        // example, seven unlocked themes give counters 0,1,2,0,1,2,0, so three pages hold 3, 3 and
        // 1 items.
        var catalogIndex = MAX_PICTURE_BOOK_EACH_PAGE;
        ListView listView = null;
        for(int i=0;i<infos.Count;++i)
        {
            PictureBookConfig.PictureBookInfo info = infos[i];
            // Themes with a non-positive id, or without any unlocked book, are skipped and use no
            // slot.
            if (info.themeID <= 0)
                continue;

            StoryCatalogItemView_UGUI storyItem = null;
            if (!HasUnlockedStoryInTheme(info))
                continue;

            ++catalogIndex;
            if (catalogIndex>=MAX_PICTURE_BOOK_EACH_PAGE)
            {
                catalogIndex = 0;
                GameObject prefabCatalogTmp = CreateCatalog(i);
                // Each new page goes to index 0, so the first page created ends up last in the
                // list, as the front page.
                _listviewPictureBooks.Insert(0, prefabCatalogTmp);
                listView = prefabCatalogTmp.GetComponentInChildren<ListView>();
            }

            // The item is added before the books are checked, so a theme with no books still takes
            // a slot but receives no data.
            var item = listView.GetItemModel();
            item.gameObject.SetActive(true);
            listView.AddItem(item);
            if (info.books.Count <= 0)
            {
                calmefen.Log.Info("StoryView_UGUI UpdatePictureBookCatalogs error: no picture book information id=" + info.themeID);
                continue;
            }
            else
            {
                var infoItem = item.GetComponent<StoryCatalogItemView_UGUI>();
                infoItem.UpdateItem(storyItem, info);
                storyItem = infoItem;
            }
        }

        openingItem.SetActive(true);

        // With no unlocked themes, one empty page is still created to hold the opening item.
        if (_listviewPictureBooks.Count == 0)
            _listviewPictureBooks.Add(CreateCatalog(0));

        var itemLast = _listviewPictureBooks[_listviewPictureBooks.Count - 1];
        listView = itemLast.GetComponentInChildren<ListView>();
        // The opening item is placed at position 0 of the front page.
        listView.InsertItem(openingItem, 0);
    }

    GameObject CreateCatalog(int index)
    {
        GameObject prefabCatalogTmp = (GameObject)Instantiate(panelCatalogModel);
        // The name uses the index into the full info list, not the page count.
        prefabCatalogTmp.name = "catalog_" + index;
        prefabCatalogTmp.SetActive(true);
        UnityHelper.ChangeParentLocalPosition(prefabCatalogTmp, panelCatalogs);
        prefabCatalogTmp.transform.SetAsFirstSibling();
        return prefabCatalogTmp;
    }

    bool HasUnlockedStoryInTheme(PictureBookConfig.PictureBookInfo info)
    {
        IUser user = ModelInstance.Instance.user;
        for (int i = 0; i < info.books.Count; ++i)
        {
            var pictureInfo = info.books[i];
            // A theme counts as unlocked if the unlockLevelID of any of its books is in the user's
            // unlock list.
            if (user.pictureBookUnlockList.Contains(pictureInfo.unlockLevelID))
                return true;
        }
        return false;
    }

    public void PlayOPMovie()
    {
        calmefen.UIManager.OpenUI<ShowOpeningMovie_UGUI>(new UIEventArgs.OpeningMovieViewArg() { isFirstOpen = false });
    }
}
