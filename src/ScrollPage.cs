/*
 * Pages a ScrollRect one item at a time along one axis while only three container rects are ever
 * laid out, moving the trailing container past the leading one whenever the page index enters an
 * empty slot. RegistEvent must run first, since it caches the ScrollRect, content and axis.
 * InitDate then builds the three containers, fills the slot map, computes one normalized scroll
 * position per page and jumps to the start page. A drag or a ShowPageNum call changes index
 * through IsPositiveMove, and MoveToTagetPosition then eases the normalized position toward
 * _pages[index] each frame. Page objects come from the clone callback, are cached per page key in
 * a small pool, and are parented into whichever container holds that slot.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect),typeof(Image),typeof(RectMask2D))]
public class ScrollPage : MonoBehaviour,IBeginDragHandler,IEndDragHandler
{
    public enum SlidingDirection
    {
        UpDown,
        LeftRight
    }

    /// <summary>
    /// Read only once, in Init, so changing it later has no effect until RegistEvent runs again.
    /// </summary>
    public SlidingDirection dirc = SlidingDirection.LeftRight;  
    /// <summary>
    /// Zero-based current page, kept within 0..ItemMaxShowNumbs-1 by IsPositiveMove and
    /// ShowPageNum.
    /// </summary>
    public int index;                            //pageIndex

    /// <summary>
    /// Template container: InitDate re-anchors it and clones it until the content holds three
    /// containers, and its rect size is the distance between pages.
    /// </summary>
    public RectTransform _item;

    /// <summary>
    /// Normalized scroll position of each page, filled by RefshPages.
    /// </summary>
    List<float> _pages = new List<float>();      //pagesValue

    /// <summary>
    /// Maps each page slot to the container now standing on it; slots without a container hold
    /// null.
    /// </summary>
    Dictionary<int, RectTransform> _posRtDic = new Dictionary<int, RectTransform>();
    /// <summary>
    /// The three containers, re-sorted by position before each page-object refresh.
    /// </summary>
    List<Transform> _listItems = new List<Transform>();               

    /// <summary>
    /// Slot of the highest placed container when the slot map is built; InitDate keeps it at least
    /// 2, so the other two land on slots 0 or above.
    /// </summary>
    int _initShowIndex;


    int _itemMaxShowNumbs;                       //itemTotalNumber
    /// <summary>
    /// Step between neighbouring containers: item width when horizontal, item height when vertical.
    /// </summary>
    float offDis { get { return Axis == SlidingDirection.LeftRight ? _item.rect.width : _item.rect.height; } }

    /// <summary>
    /// Setting the page count rebuilds the layout: every slot 0..value-1 starts empty, the content
    /// children are sorted by position, and the three containers are placed on slots _initShowIndex
    /// down to _initShowIndex-2.
    /// </summary>
    int ItemMaxShowNumbs
    {
        get { return _itemMaxShowNumbs; }
        set
        {
            _posRtDic.Clear();
            _itemMaxShowNumbs = value;
            for (int i = 0; i < value; i++)
            {
                _posRtDic.Add(i, null);
            }
            List<RectTransform> listRt = new List<RectTransform>();
            foreach (RectTransform child in _itemsConten)
            {
                listRt.Add(child);
            }
            listRt.Sort((RectTransform X,RectTransform Y) =>
            {
                return Axis == SlidingDirection.LeftRight ? X.transform.localPosition.x.CompareTo(Y.transform.localPosition.x) : X.transform.localPosition.y.CompareTo(Y.transform.localPosition.y);
            });
            // With _initShowIndex 5 the containers go to slots 5, 4 and 3; each RefshItemDate call
            // reassigns all three, and with IsPositiveMove false the last call gives slot s the
            // page key s+1.
            for (int i = 0; i < _initItemsNum; i++)
            {
                var temp = listRt[i];
                if (Axis == SlidingDirection.LeftRight)
                    temp.transform.localPosition = new Vector3((_initShowIndex - i) * _item.rect.width, _item.transform.localPosition.y, _item.transform.localPosition.z);
                else
                    temp.anchoredPosition = new Vector3(_item.transform.localPosition.x, (_initShowIndex - i) * _item.rect.height, _item.transform.localPosition.z);
                _posRtDic[_initShowIndex - i] = temp;
                RefshItemDate(_initShowIndex + 1 - i);
            }
            // Content is value items long along the scroll axis and one item across, so 10
            // horizontal pages 200 wide make it 2000 wide.
            var width = Axis == SlidingDirection.LeftRight ? value * _item.rect.width : _item.rect.width;
            var height = Axis == SlidingDirection.LeftRight ? _item.rect.height : value * _item.rect.height;
            _itemsConten.sizeDelta = new Vector2(width, height);
            // Page positions must be rebuilt here because InitDate reads _pages right after this
            // setter.
            RefshPages(value);
        }
    }

    bool _isPositiveMove;
    /// <summary>
    /// Setting this steps index one page, forward when true, and recycles a container if the new
    /// slot is empty.
    /// </summary>
    bool IsPositiveMove
    {
        get { return _isPositiveMove; }
        set
        {
            _isPositiveMove = value;
            index += value ? 1 : -1;
            index = Mathf.Clamp(index, 0, ItemMaxShowNumbs - 1);
            RectTransform temp;
            if (_posRtDic.TryGetValue(index,out temp))
            {
                if (temp == null)
                {
                    // Example forward from index 5 with containers on 3, 4 and 5: slot 6 is empty,
                    // so the container on slot 3 moves one step past slot 5, page keys from 7
                    // downward are refreshed, slot 3 is cleared and slot 6 gets the container.
                    var key = value ? index - _initItemsNum : index + _initItemsNum;
                    temp = _posRtDic[key];
                    var targetTr = _posRtDic[value ? index - 1 : index + 1];
                    temp.transform.localPosition = new Vector3(Axis == SlidingDirection.LeftRight ? targetTr.transform.localPosition.x + (value ? offDis : -offDis) : targetTr.transform.localPosition.x,
                                   Axis == SlidingDirection.LeftRight ? targetTr.transform.localPosition.y : targetTr.transform.localPosition.y + (value ? offDis : -offDis),
                                   targetTr.transform.localPosition.z);
                    RefshItemDate(index + 1);
                    _posRtDic[key] = null;
                    _posRtDic[index] = temp;
                
                    // Set here only when a container moved; MoveToTagetPosition sets it again from
                    // index.
                    _tagetPoint = _pages[index];
                }
                // Notifies the refresh callback for the page object keyed index+1, passing the
                // zero-based index.
                if (_refshItemDateHandler != null && _poolObjDic.ContainsKey(index + 1))
                    _refshItemDateHandler(_poolObjDic[index + 1].transform, index);
            }
            // Horizontal paging refreshes the page keys again on every step, even when no
            // container moved.
            if (Axis == SlidingDirection.LeftRight)
                RefshItemDate(index + 1);
        }
    }

    /// <summary>
    /// Callbacks set by RegistEvent: end of each scroll animation, page object factory, per-page
    /// data refresh, and an optional veto checked before forward drags.
    /// </summary>
    Action _endScrollHandler;
    Action<Transform, int> _refshItemDateHandler;
    Func<int, GameObject> _clonPageObjHandler;
    Func<bool> _preScrollHandler;


    /// <summary>
    /// Multiplies elapsed time to give the lerp factor; at 10 the animation snaps onto its target
    /// after about 0.1 s.
    /// </summary>
    public float smootingInit = 10;     //滚动惯性
    /// <summary>
    /// Time since the current animation step began; reset to 0 before each move and on arrival.
    /// </summary>
    float _tempTime;                    

    /// <summary>
    /// Number of containers ever laid out, and also how many slots back a recycled container is
    /// taken from.
    /// </summary>
    const int _initItemsNum = 3;
    SlidingDirection Axis;
    ScrollRect _rect;
    RectTransform _itemsConten;

    float _tagetPoint;                  //目标位置

    float _startime;                    //start time

    float _pre;                         //press point      

    float _end;                         //end point

    /// <summary>
    /// Set by the move methods when the lerp finishes; it ends MoveToTagetPosition's loop.
    /// </summary>
    bool isArriva;

    /// <summary>
    /// True from OnBeginDrag until OnEndDrag turns a page or is vetoed; while true, running move
    /// coroutines stop.
    /// </summary>
    bool _isDrag;

    /// <summary>
    /// Eviction starts only once more than this many page objects are cached, so up to poolNum+1
    /// stay alive.
    /// </summary>
    public int poolNum = 3;

    /// <summary>
    /// Holds exactly one of LeftRightMove or UpDownMove, chosen by InitDate.
    /// </summary>
    event Action OnPageChanged;

    /// <summary>
    /// Creation order of cached page objects; entry 0 is evicted first.
    /// </summary>
    List<GameObject> _poolObjList = new List<GameObject>();
    /// <summary>
    /// Cached page objects by page key.
    /// </summary>
    Dictionary<int, GameObject> _poolObjDic = new Dictionary<int, GameObject>();

    void Init()
    {
        _rect = transform.GetComponent<ScrollRect>();
        // Unrestricted movement keeps the normalized position from being clamped or pulled back,
        // and turning off both axes leaves all content movement to this script.
        _rect.movementType = ScrollRect.MovementType.Unrestricted;
        _itemsConten = _rect.content;
        _startime = Time.time;
        Axis = dirc;
        _rect.horizontal = false;
        _rect.vertical = false;
       
        _rect.movementType = ScrollRect.MovementType.Unrestricted;
    }

    /// <summary>
    /// Must run before InitDate, which uses what Init caches. The refresh callback is required,
    /// because placing page objects invokes it directly.
    /// </summary>
    public void RegistEvent(Action EndScroll_, Func<int, GameObject> ColonPageObjEvent_, Action<Transform, int> CallRefshItemDataEvent,Func<bool> preScrollEvent_ = null)
    {
        Init();
        _endScrollHandler = EndScroll_;
        _clonPageObjHandler = ColonPageObjEvent_;
        _refshItemDateHandler = CallRefshItemDataEvent;
        _preScrollHandler = preScrollEvent_;
    }

    /// <summary>
    /// initPageIndex_ is a 1-based page number; the default -1 fails the check below, so callers
    /// must pass one.
    /// </summary>
    public void InitDate(int maxPages_,int initPageIndex_ = -1)
    {
        if (maxPages_ < 0 || initPageIndex_ < 0 || maxPages_ < initPageIndex_)
        {
            Debug.LogError("numbs_'s value or index_'s value Incorrect input ");
            return;
        }
        // Lays out the three containers and picks the move method before the count setter sorts
        // and places them.
        InitDate(); 
        // Example with 10 pages and start page 5: maxPages is 9, containers go to slots 5, 4 and
        // 3, index becomes 4 and the view jumps to _pages[4] = 4/9.
        var maxPages = maxPages_ - 1 <= 0 ? 1 : maxPages_ - 1;
        _initShowIndex = Mathf.Clamp(initPageIndex_, 2, maxPages);
        initPageIndex_ = Mathf.Clamp(initPageIndex_, 1, maxPages);
        ItemMaxShowNumbs = maxPages_;
        index = initPageIndex_ - 1;
        _tagetPoint = _pages[index];
        if (Axis == SlidingDirection.LeftRight)
        {
            _rect.horizontalNormalizedPosition = _tagetPoint;
        }
        else if (Axis == SlidingDirection.UpDown)
        {
            _rect.verticalNormalizedPosition = _tagetPoint;
        }
    }

    public void ShowPageNum(int indx)   //show pageNumber specified
    {
        if (_itemMaxShowNumbs <= 0)
        {
            Debug.Log("No initialization settings,itemMaxShowNumbs's Value is Zero");
            return;
        }
        // Out-of-range requests are clamped, so GoToNextPage on the last page only re-notifies
        // that page.
        indx = Mathf.Clamp(indx, 0, _itemMaxShowNumbs - 1);
        
        if (_refshItemDateHandler != null && _poolObjDic.ContainsKey(indx+1))
            _refshItemDateHandler(_poolObjDic[indx + 1].transform, indx);

        // The coroutine walks one page per step, so going from index 2 to 5 takes three animated
        // moves.
        if (indx != index)
        {
            StartCoroutine(SetMoveToagetPosition(indx));
        }
    }

    public void GoToNextPage()
    {
        var indx = index + 1;
        ShowPageNum(indx);
    }

    public void GoToUpPage()
    {
        var indx = index - 1;
        ShowPageNum(indx);
    }

    void UpDownMove()
    {

        _tempTime += Time.deltaTime;
        // Lerping from the current value by a factor that grows each frame eases the motion out;
        // once the factor reaches 1 the position snaps onto the target and the end callback fires.
        var percentage = _tempTime * smootingInit;
        _rect.verticalNormalizedPosition = Mathf.Lerp(_rect.verticalNormalizedPosition, _tagetPoint, percentage);
        if (percentage >= 1)
        {
            _tempTime = 0;
            _rect.verticalNormalizedPosition = _tagetPoint;
            isArriva = true;
            if (_endScrollHandler != null)
                _endScrollHandler();
        }
    }

    void LeftRightMove()
    {

        _tempTime += Time.deltaTime;
        // Same easing as the vertical move, but it finishes only when the factor exceeds 1.
        var percentage = _tempTime * smootingInit;
        _rect.horizontalNormalizedPosition = Mathf.Lerp(_rect.horizontalNormalizedPosition, _tagetPoint, percentage);
        if (percentage > 1)
        {
            _tempTime = 0;
            _rect.horizontalNormalizedPosition = _tagetPoint;
            isArriva = true;
            if (_endScrollHandler != null)
                _endScrollHandler();
        }
    }


    void InitDate()
    {
        // Clearing first keeps repeated initialization from stacking a second move method.
        OnPageChanged = null;
        Vector2 pivotValue = Vector2.zero;
        // Horizontal layout anchors the content and template at the top-left, vertical at the
        // bottom-left, so container positions count from that corner.
        if (Axis == SlidingDirection.LeftRight)
        {     
            OnPageChanged += LeftRightMove;
            pivotValue = new Vector2(0, 1);
        }
        else if (Axis == SlidingDirection.UpDown)
        {
            OnPageChanged += UpDownMove;
            pivotValue = new Vector2(0.0f, 0.0f);
        }
        _itemsConten.pivot = pivotValue;
        _itemsConten.anchorMax = pivotValue;
        _itemsConten.anchorMin = pivotValue;
        _item.pivot = pivotValue;
        _item.anchorMin = pivotValue;
        _item.anchorMax = pivotValue;
        GameObject temp = _item.gameObject;
        _item.transform.localPosition = Vector3.zero;
        var firstPosition = _item.transform.localPosition;
        _listItems.Clear();
        _listItems.Add(_item);
        GameObject colonObj;
        // Keeps exactly three containers. It clones the template while the content has fewer than
        // three children, otherwise reuses children 1 and 2, and lines them up one offDis apart
        // from the template at zero.
        for (int i = 1; i < _initItemsNum; i++)
        {
            if (_itemsConten.transform.childCount < _initItemsNum)
            {
                colonObj = Instantiate(temp);
                colonObj.transform.SetParent(_itemsConten.transform);
            }
            else
            {
                colonObj = _itemsConten.transform.GetChild(i).gameObject;
            }
            colonObj.GetComponent<RectTransform>().sizeDelta = _item.sizeDelta;
            if (Axis == SlidingDirection.LeftRight)
                colonObj.transform.localPosition = new Vector3(firstPosition.x + (i * offDis), firstPosition.y, firstPosition.z);
            else
                colonObj.transform.localPosition = new Vector3(firstPosition.x, firstPosition.y + (i * offDis), firstPosition.z);
            colonObj.transform.localScale = Vector3.one;
            _listItems.Add(colonObj.transform);
        }
    }


    /// <summary>
    /// Spreads pages evenly over 0..1, so 5 pages give 0, 0.25, 0.5, 0.75 and 1.
    /// </summary>
    void RefshPages(int num)
    {
        _pages.Clear();
        for (var i = 0; i < num; i++)
        {
            _pages.Add(i * 1.0f / (num - 1));
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Ignored until InitDate has set a page count.
        if (ItemMaxShowNumbs <= 0) return;
        _pre = Axis == SlidingDirection.LeftRight ? eventData.position.x : eventData.position.y;
        _isDrag = true;
        // Watches the held drag so a long swipe can turn the page before release.
        StartCoroutine(PreLoadMap(_pre, eventData));
    }


    IEnumerator PreLoadMap(float p_, PointerEventData eventData)
    {
        float _offSet = 0;
        while (Input.GetMouseButton(0))
        {
            _offSet = Axis == SlidingDirection.LeftRight ? eventData.position.x : eventData.position.y;
            // The threshold is 80% of the item height on both axes, e.g. 400 px for a 500 px item;
            // past it the page turns at the current mouse position.
            if (Mathf.Abs(_offSet - p_) > _item.rect.height * 0.8f)
            {
                eventData.position = Input.mousePosition;
                OnEndDrag(eventData);
                // Resetting the press point makes the later OnEndDrag measure only the movement
                // after this early turn.
                _pre = Axis == SlidingDirection.LeftRight ? eventData.position.x : eventData.position.y;
                break;
            }
            else
            {
                yield return null;
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        _end = Axis == SlidingDirection.LeftRight ? eventData.position.x : eventData.position.y;
        if (ItemMaxShowNumbs <= 0 || _end == _pre) return;
        // A pointer moving left or down means forward, to a higher index.
        var isPositive = _end < _pre;
        // Only forward moves can be vetoed; a false return leaves the page unchanged.
        if (isPositive && _preScrollHandler != null && !_preScrollHandler())
        {
            _isDrag = false;
            return;
        }
        _isDrag = false;
        // Restarting the timer gives the new move a fresh ease from a zero factor.
        _tempTime = 0;
        IsPositiveMove = isPositive;
        StartCoroutine(MoveToTagetPosition());
    }

    IEnumerator MoveToTagetPosition()
    {
        isArriva = false;
        _tagetPoint = _pages[index];
        while (!isArriva)
        {
            // A drag that begins mid-animation stops the loop and leaves the position where it is.
            if (!_isDrag&&_pages.Count>0)
            {
                OnPageChanged();
            }
            if (_isDrag)
            {
                break;
            }
            yield return null;
        }
    }

    IEnumerator SetMoveToagetPosition(int indx)
    {
        _tempTime = 0;
        // Each iteration sets the direction, waits for that one-page animation to finish, then
        // re-checks; starting a drag ends the walk.
        while (!_isDrag)
        {
            if (index < indx)
            {
                IsPositiveMove = true;
                yield return StartCoroutine(MoveToTagetPosition());
            }
            else if (index > indx)
            {
                IsPositiveMove = false;
                yield return StartCoroutine(MoveToTagetPosition());
            }
            if (index == indx)
            {
                break;
            }
        }
    }

    void RefshItemDate(int indx)
    {
        // Sorting toward the move direction pairs containers with the keys below. Forward gives
        // the highest-positioned container indx, then indx-1 and indx-2; backward gives the lowest
        // indx, then indx+1 and indx+2.
        _listItems.Sort((Transform X, Transform Y) =>
        {
            if (Axis == SlidingDirection.LeftRight)
            {
                return IsPositiveMove ? Y.transform.localPosition.x.CompareTo(X.transform.localPosition.x) :
                    X.transform.localPosition.x.CompareTo(Y.transform.localPosition.x);
            }
            else
            {
                return IsPositiveMove ? Y.transform.localPosition.y.CompareTo(X.transform.localPosition.y) :
                    X.transform.localPosition.y.CompareTo(Y.transform.localPosition.y);
            }

        });
        List<int> changeIndxList = null;
        if (IsPositiveMove)
        {
            changeIndxList = new List<int>() { indx, indx - 1, indx - 2 };
        }
        else
        {
            changeIndxList = new List<int>() { indx, indx + 1, indx + 2 };
        }
            
        RefshItemDate(_listItems, changeIndxList);
    }

    void RefshItemDate(List<Transform> arg1, List<int> arg2)
    {
        for (int i = 0; i < arg2.Count; i++)
        {
            // Keys from 0 up to the page count are accepted and others skipped; a null from the
            // factory stops the remaining containers.
            if (arg2[i] < 0 || arg2[i] > _itemMaxShowNumbs)
                continue;
            var colonObj = MakeColonObj(arg2[i]);
            if (null == colonObj)
                break;
            var colonObjRT = colonObj.transform.GetComponent<RectTransform>();
            var arg1RT = arg1[i].GetComponent<RectTransform>();
            colonObjRT.pivot = arg1RT.pivot;
            colonObjRT.anchorMin = arg1RT.anchorMin;
            colonObjRT.anchorMax = arg1RT.anchorMax;
            colonObjRT.sizeDelta = arg1RT.sizeDelta;
            // The page object takes its container's layout, sits at its origin and is drawn last
            // among the container's children.
            colonObj.transform.SetParent(arg1[i]);
            colonObj.transform.localPosition = Vector3.zero;
            colonObj.transform.localScale = Vector3.one;
            colonObj.SetActive(true);
            colonObj.transform.SetAsLastSibling();
            _refshItemDateHandler(colonObj.transform, arg2[i]);
        }
    }

    GameObject MakeColonObj(int  index_)
    {
        GameObject colonObj = null;
        if (!_poolObjDic.ContainsKey(index_))
        {
            // Eviction happens before asking the factory, so the pool never holds more than
            // poolNum+1 objects.
            if (_poolObjList.Count > poolNum)
            {
                var removeObj = _poolObjList[0];
                var key = -1;
                foreach (var item in _poolObjDic)
                {
                    if (item.Value == removeObj)
                    {
                        key = item.Key;
                        break;
                    }
                }
                if (key != -1)
                    _poolObjDic.Remove(key);
                _poolObjList.RemoveAt(0);
                GameObject.Destroy(removeObj);
            }
            
            // Returns null without caching when the factory gives no object.
            colonObj = _clonPageObjHandler(index_);

            if (null == colonObj)
            {
                Debug.LogError("colonChildObj is null index_: " + index_);
                return null;
            }
            _poolObjDic.Add(index_, colonObj);
            _poolObjList.Add(colonObj);
        }
        else
        {
            colonObj = _poolObjDic[index_];
        }
        return colonObj;
    }


}
