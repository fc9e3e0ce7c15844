using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace calmefen
{
    /// <summary>
    /// Scroll list whose items are clones of a model, kept as children of the scroll rect's
    /// content in list order. Cleared items can go to a cache, and new items are taken from it
    /// before any clone is made.
    ///
    /// Items made by InitItemWithAutoUpdate stand for data indexes. When a drag ends with the list
    /// pulled out past an end, it springs back and the next autoUpdateItemCountWhenSpringback
    /// indexes beyond that end (within autoUpdateItemMinIndex..autoUpdateItemMaxIndex) are loaded,
    /// reusing the items at the other end once the list holds as many as it was started with.
    /// </summary>
    [RequireComponent(typeof(ScrollRectEx))]
    public class ListView : MonoBehaviour, IEndDragHandler
    {
        /// <summary>
        /// How far past its limit an end must be pulled to load more, as a part of the list.
        /// </summary>
        const float SPRINGBACK_TRIGGER_RATIO = 0.05f;

        public GameObject itemModel;
        public float maxDragOutOfFrontBoundsRatio = 0.1f;
        public float maxDragOutOfBehindBoundsRatio = 0.1f;
        public int autoUpdateItemMinIndex = 0;
        public int autoUpdateItemMaxIndex = int.MaxValue;
        public int autoUpdateItemCountWhenSpringback = 1;

        /// <summary>
        /// Fills an item for its data index.
        /// </summary>
        public Action<int, GameObject> onItemAutoUpdateCallBack;
        /// <summary>
        /// Asked for each index before it is loaded; false leaves the index out.
        /// </summary>
        public Func<int, bool> onItemWillAutoUpdateCallBack;
        /// <summary>
        /// Asked with the first and last index before a springback load; false cancels it.
        /// </summary>
        public Func<int, int, bool> onItemsPrepareAutoUpdateCallBack;

        List<GameObject> _items = new List<GameObject>();
        // The data index of each item, -1 for items added directly.
        List<int> _itemIndexes = new List<int>();
        List<GameObject> _cache = new List<GameObject>();
        int _autoUpdateItemCount;
        ScrollRectEx _scrollRect;

        public int Count
        {
            get { return _items.Count; }
        }

        ScrollRectEx scrollRect
        {
            get
            {
                if (_scrollRect == null)
                {
                    _scrollRect = GetComponent<ScrollRectEx>();
                }
                return _scrollRect;
            }
        }

        Transform content
        {
            get { return scrollRect != null && scrollRect.content != null ? scrollRect.content : transform; }
        }

        void Awake()
        {
            if (itemModel == null && content.childCount > 0)
            {
                itemModel = content.GetChild(0).gameObject;
            }
            if (itemModel != null)
            {
                itemModel.SetActive(false);
            }
        }

        public GameObject GetItem(int index)
        {
            if (index < 0 || index >= _items.Count)
            {
                Log.Error("ListView GetItem error: out of range, index=" + index + " count=" + _items.Count);
                return null;
            }
            return _items[index];
        }

        /// <summary>
        /// A new active clone of the model, not taken from the cache.
        /// </summary>
        public GameObject GetItemModel()
        {
            if (itemModel == null)
            {
                Log.Error("ListView GetItemModel error: no item model on " + name);
                return null;
            }
            GameObject item = Instantiate(itemModel, content, false);
            item.name = itemModel.name;
            item.SetActive(true);
            return item;
        }

        /// <summary>
        /// An active item from the cache, or a new clone of the model. It is not in the list until
        /// it is added.
        /// </summary>
        public GameObject PopItemFromCacheOrCreateFromModel()
        {
            while (_cache.Count > 0)
            {
                GameObject cached = _cache[_cache.Count - 1];
                _cache.RemoveAt(_cache.Count - 1);
                if (cached != null)
                {
                    cached.SetActive(true);
                    return cached;
                }
            }
            return GetItemModel();
        }

        public void AddItem(GameObject item)
        {
            InsertItem(item, _items.Count, -1);
        }

        public void InsertItem(GameObject item, int index)
        {
            InsertItem(item, index, -1);
        }

        /// <summary>
        /// Destroys every item, or with isDestroyItems false hides them into the cache.
        /// </summary>
        public void ClearItem(bool isDestroyItems)
        {
            foreach (GameObject item in _items)
            {
                if (item == null)
                {
                    continue;
                }
                if (isDestroyItems)
                {
                    Destroy(item);
                }
                else
                {
                    item.SetActive(false);
                    _cache.Add(item);
                }
            }
            _items.Clear();
            _itemIndexes.Clear();
            _autoUpdateItemCount = 0;
        }

        /// <summary>
        /// Loads the indexes from startIndex to endIndex, after caching the old items when
        /// isClearItems, and scrolls to the item of locationIndex if it was loaded (int.MinValue
        /// for none).
        /// </summary>
        public void InitItemWithAutoUpdate(int startIndex, int endIndex, int locationIndex, bool isClearItems)
        {
            if (isClearItems)
            {
                ClearItem(false);
            }
            _autoUpdateItemCount = 0;
            for (int index = startIndex; index <= endIndex; ++index)
            {
                LoadItem(index, _items.Count);
            }
            _autoUpdateItemCount = _items.Count;

            int position = _itemIndexes.IndexOf(locationIndex);
            if (locationIndex != int.MinValue && position >= 0)
            {
                LocationByIndex(position);
            }
        }

        /// <summary>
        /// Scrolls to the item holding the object, which may be the item or anything inside it.
        /// </summary>
        public void LocationByGameObject(GameObject target)
        {
            for (Transform t = target != null ? target.transform : null; t != null; t = t.parent)
            {
                int position = _items.IndexOf(t.gameObject);
                if (position >= 0)
                {
                    LocationByIndex(position);
                    return;
                }
            }
            Log.Warning("ListView LocationByGameObject error: not in the list, target=" + (target != null ? target.name : "null"));
        }

        public void PauseScrolling()
        {
            scrollRect.enabled = false;
        }

        public void ResumeScrolling()
        {
            scrollRect.enabled = true;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (!scrollRect.enabled)
            {
                return;
            }
            float frontOut;
            float behindOut;
            if (scrollRect.vertical)
            {
                frontOut = scrollRect.verticalNormalizedPosition - 1f;
                behindOut = -scrollRect.verticalNormalizedPosition;
                scrollRect.verticalNormalizedPosition = Mathf.Clamp01(scrollRect.verticalNormalizedPosition);
            }
            else
            {
                frontOut = -scrollRect.horizontalNormalizedPosition;
                behindOut = scrollRect.horizontalNormalizedPosition - 1f;
                scrollRect.horizontalNormalizedPosition = Mathf.Clamp01(scrollRect.horizontalNormalizedPosition);
            }

            if (Mathf.Min(frontOut, maxDragOutOfFrontBoundsRatio) >= SPRINGBACK_TRIGGER_RATIO)
            {
                AutoUpdateItems(true);
            }
            else if (Mathf.Min(behindOut, maxDragOutOfBehindBoundsRatio) >= SPRINGBACK_TRIGGER_RATIO)
            {
                AutoUpdateItems(false);
            }
        }

        void AutoUpdateItems(bool isFront)
        {
            if (_items.Count == 0)
            {
                return;
            }
            int edgeIndex = isFront ? _itemIndexes[0] : _itemIndexes[_itemIndexes.Count - 1];
            if (edgeIndex < 0)
            {
                return;
            }
            int startIndex = isFront ? Math.Max(autoUpdateItemMinIndex, edgeIndex - autoUpdateItemCountWhenSpringback) : edgeIndex + 1;
            int endIndex = isFront ? edgeIndex - 1 : Math.Min(autoUpdateItemMaxIndex, edgeIndex + autoUpdateItemCountWhenSpringback);
            if (startIndex > endIndex)
            {
                return;
            }
            if (onItemsPrepareAutoUpdateCallBack != null && !onItemsPrepareAutoUpdateCallBack(startIndex, endIndex))
            {
                return;
            }

            for (int i = 0; i <= endIndex - startIndex; ++i)
            {
                int index = isFront ? endIndex - i : startIndex + i;
                LoadItem(index, isFront ? 0 : _items.Count);
            }
        }

        /// <summary>
        /// Puts the item for a data index at the list position, reusing the item at the far end
        /// when the list is full.
        /// </summary>
        void LoadItem(int index, int position)
        {
            if (index < autoUpdateItemMinIndex || index > autoUpdateItemMaxIndex)
            {
                return;
            }
            if (onItemWillAutoUpdateCallBack != null && !onItemWillAutoUpdateCallBack(index))
            {
                return;
            }

            GameObject item = null;
            if (_autoUpdateItemCount > 0 && _items.Count >= _autoUpdateItemCount)
            {
                int farPosition = position == 0 ? _items.Count - 1 : 0;
                item = _items[farPosition];
                _items.RemoveAt(farPosition);
                _itemIndexes.RemoveAt(farPosition);
                position = Math.Min(position, _items.Count);
            }
            if (item == null)
            {
                item = PopItemFromCacheOrCreateFromModel();
                if (item == null)
                {
                    return;
                }
            }
            InsertItem(item, position, index);
            if (onItemAutoUpdateCallBack != null)
            {
                onItemAutoUpdateCallBack(index, item);
            }
        }

        void InsertItem(GameObject item, int position, int dataIndex)
        {
            if (item == null)
            {
                Log.Error("ListView InsertItem error: item is null");
                return;
            }
            position = Mathf.Clamp(position, 0, _items.Count);
            item.transform.SetParent(content, false);
            item.transform.localScale = Vector3.one;
            if (position < _items.Count)
            {
                int sibling = _items[position].transform.GetSiblingIndex();
                item.transform.SetSiblingIndex(item.transform.GetSiblingIndex() < sibling ? sibling - 1 : sibling);
            }
            else
            {
                item.transform.SetAsLastSibling();
            }
            _items.Insert(position, item);
            _itemIndexes.Insert(position, dataIndex);
        }

        void LocationByIndex(int position)
        {
            float ratio = _items.Count > 1 ? (float)position / (_items.Count - 1) : 0f;
            if (scrollRect.vertical)
            {
                scrollRect.verticalNormalizedPosition = 1f - ratio;
            }
            else
            {
                scrollRect.horizontalNormalizedPosition = ratio;
            }
        }
    }
}
