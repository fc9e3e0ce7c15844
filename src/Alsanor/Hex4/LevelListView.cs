/*
 * Builds one text row per level from the rowModel template and passes button clicks on to
 * subscribers as events. AddItem appends rows in order and keeps each row's plain text in _titles,
 * so SetSelectedItem can add or drop the "> " mark. CleanUp destroys every row and empties both
 * lists. isVisible shows or hides the content object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The editor's level list: a row per level (the list's entry 0 has none, so row i - 1 shows
    /// entry i) and the buttons that add, clone, delete, move, find and start levels.
    /// </summary>
    public class LevelListView : ManagedView, ILevelListView
    {
        public GameObject content;
        public Text rowModel;

        public event Action<int> onSelected;
        public event Action onDelete;
        public event Action onNew;
        public event Action onClone;
        public event Action onUp;
        public event Action onDown;
        public event Action onTriggerLevelAction;
        public event Action<int> onGoTo;

        /// <summary>
        /// _rows and _titles are parallel: position r in both is the same row, which lets
        /// SetSelectedItem restore the unmarked text.
        /// </summary>
        private readonly List<Text> _rows = new List<Text>();
        private readonly List<string> _titles = new List<string>();

        public bool isVisible
        {
            get { return content.activeSelf; }
            set { content.SetActive(value); }
        }

        public void AddItem(string title, int levelNum)
        {
            // The copy goes under the template's parent, and the template itself is never put in
            // _rows, so CleanUp leaves it in place.
            Text row = Instantiate(rowModel, rowModel.transform.parent);
            // Names are 1-based because row r shows entry r + 1; the third AddItem is named
            // "row3".
            row.gameObject.name = "row" + (_rows.Count + 1);
            row.gameObject.SetActive(true);
            // For levelNum 12 and title "Forest", the stored text is "12 Forest".
            _titles.Add(levelNum + " " + title);
            row.text = _titles[_titles.Count - 1];
            _rows.Add(row);
        }

        public void UpdateScrollView(int dir)
        {
        }

        /// <summary>
        /// A selected row is marked with "&gt;".
        /// </summary>
        public void SetSelectedItem(int index, bool isSelected)
        {
            // Entry index 1 maps to row 0. Entry 0, or an index past the last row, changes
            // nothing.
            int row = index - 1;
            if (row >= 0 && row < _rows.Count)
            {
                _rows[row].text = (isSelected ? "> " : string.Empty) + _titles[row];
            }
        }

        public void CleanUp()
        {
            foreach (Text row in _rows)
            {
                Destroy(row.gameObject);
            }
            _rows.Clear();
            _titles.Clear();
        }

        /// <summary>
        /// A click on the row of the list's entry index.
        /// </summary>
        public void OnClickItem(int index)
        {
            if (onSelected != null)
            {
                onSelected(index);
            }
        }

        public void OnClickDelete()
        {
            Raise(onDelete);
        }

        public void OnClickNew()
        {
            Raise(onNew);
        }

        public void OnClickClone()
        {
            Raise(onClone);
        }

        public void OnClickUp()
        {
            Raise(onUp);
        }

        public void OnClickDown()
        {
            Raise(onDown);
        }

        public void OnClickCustomTrigger()
        {
            Raise(onTriggerLevelAction);
        }

        public void OnClickGoTo(int level)
        {
            if (onGoTo != null)
            {
                onGoTo(level);
            }
        }

        /// <summary>
        /// Skips the call when no handler is subscribed, since invoking a null delegate throws.
        /// </summary>
        private static void Raise(Action action)
        {
            if (action != null)
            {
                action();
            }
        }
    }
}
