using System.Collections.Generic;
using UnityEngine;

namespace calmefen
{
    /// <summary>
    /// Horizontal list shown a page at a time: items are clones of a model under the scroll
    /// rect's content, itemsCountInPerPage to a page, and the scroll position moves a whole page
    /// on each turn.
    /// </summary>
    [RequireComponent(typeof(ScrollRectEx))]
    public class PageView : MonoBehaviour
    {
        public GameObject itemModel;
        public int itemsCountInPerPage = 6;
        public Canvas canvasUI;

        List<GameObject> _items = new List<GameObject>();
        int _currentPageIndex;
        ScrollRectEx _scrollRect;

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

        int pageCount
        {
            get { return Mathf.Max(1, (_items.Count + itemsCountInPerPage - 1) / itemsCountInPerPage); }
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

        public int GetItemsCountInPerPage()
        {
            return itemsCountInPerPage;
        }

        /// <summary>
        /// A new active clone of the model; it is not in the list until it is added.
        /// </summary>
        public GameObject GetModelItem()
        {
            if (itemModel == null)
            {
                Log.Error("PageView GetModelItem error: no item model on " + name);
                return null;
            }
            GameObject item = Instantiate(itemModel, content, false);
            item.name = itemModel.name;
            item.SetActive(true);
            return item;
        }

        public void AddItem(GameObject item)
        {
            if (item == null)
            {
                Log.Error("PageView AddItem error: item is null");
                return;
            }
            item.transform.SetParent(content, false);
            item.transform.localScale = Vector3.one;
            item.transform.SetAsLastSibling();
            _items.Add(item);
        }

        public GameObject GetItem(int index)
        {
            if (index < 0 || index >= _items.Count)
            {
                Log.Error("PageView GetItem error: out of range, index=" + index + " count=" + _items.Count);
                return null;
            }
            return _items[index];
        }

        public void ClearItem()
        {
            foreach (GameObject item in _items)
            {
                if (item != null)
                {
                    Destroy(item);
                }
            }
            _items.Clear();
            LocationWithPageIndex(0);
        }

        /// <summary>
        /// Shows the page, clamped to the pages there are.
        /// </summary>
        public void LocationWithPageIndex(int pageIndex)
        {
            _currentPageIndex = Mathf.Clamp(pageIndex, 0, pageCount - 1);
            scrollRect.horizontalNormalizedPosition = pageCount > 1 ? (float)_currentPageIndex / (pageCount - 1) : 0f;
        }

        /// <summary>
        /// The next page, if there is one.
        /// </summary>
        public void TurnFrontPage()
        {
            LocationWithPageIndex(_currentPageIndex + 1);
        }

        /// <summary>
        /// The previous page, if there is one.
        /// </summary>
        public void TurnBehindPage()
        {
            LocationWithPageIndex(_currentPageIndex - 1);
        }
    }
}
