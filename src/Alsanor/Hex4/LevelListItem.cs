/*
 * One row of a level list that shows a level number and title, tints its background when selected,
 * and reports its level number, not its row position, through onSelected when clicked.
 */
using UnityEngine;
using System;

namespace Alsanor.Hex4
{
    public class LevelListItem : MonoBehaviour
    {
        /// <summary>
        /// Starts with an empty handler so OnClick can raise it without a null check.
        /// </summary>
        public event Action<int> onSelected = (a) => { };

        public UISprite background;
        int _level = 0;

        public bool isSelected
        {
            set
            {
                // Selected rows get a light green tint, others white.
                Color c = value ? new Color(0.5f, 0.8f, 0.5f) : new Color(1, 1, 1);
                background.color = c;
            }
        }

        public int level
        {
            get
            {
                return _level;
            }
            set
            {
                _level = value;
                indexLabel.text = _level.ToString();
            }
        }

        public UILabel indexLabel;
        public string title { set { titleLabel.text = value; } }
        public UILabel titleLabel;
        public void OnClick()
        {
            onSelected(level);
        }
    }
}
