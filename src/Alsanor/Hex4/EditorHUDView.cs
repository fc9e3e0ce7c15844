using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The editor's HUD over the level being edited: the current brush and the buttons that pick
    /// brushes and categories, play the level and close the editor with or without saving. Its
    /// content (the brush and the level settings panel) is hidden while painting; the settings
    /// button shows or hides it.
    /// </summary>
    public class EditorHUDView : ManagedView, IEditorHUDView
    {
        public GameObject content;
        public Text brush;

        public event Action onSelectBrush;
        public event Action onPlay;
        public event Action<bool> onClose;
        public event Action onAdd;
        public event Action onSubtract;
        public event Action<int> onCycleBrush;
        public event Action<int> onCycleCategory;
        public event Action<int> onSetBrush;
        public event Action<int> onSetCategory;

        public IList<KeyCode> categoryKeys { private get; set; }

        public bool isVisible
        {
            get { return content.activeSelf; }
            set { content.SetActive(value); }
        }

        public void SetBrush(string spriteId)
        {
            brush.text = spriteId;
        }

        public void OnClickSelectBrush()
        {
            Raise(onSelectBrush);
        }

        public void OnClickSettings()
        {
            isVisible = !isVisible;
        }

        public void OnClickPlay()
        {
            Raise(onPlay);
        }

        public void OnClickSave()
        {
            Raise(onClose, true);
        }

        public void OnClickDiscard()
        {
            Raise(onClose, false);
        }

        public void OnClickAdd()
        {
            Raise(onAdd);
        }

        public void OnClickSubtract()
        {
            Raise(onSubtract);
        }

        public void OnClickCycleBrush(int dir)
        {
            Raise(onCycleBrush, dir);
        }

        public void OnClickCycleCategory(int dir)
        {
            Raise(onCycleCategory, dir);
        }

        public void OnClickSetBrush(int index)
        {
            Raise(onSetBrush, index);
        }

        public void OnClickSetCategory(int index)
        {
            Raise(onSetCategory, index);
        }

        private static void Raise(Action action)
        {
            if (action != null)
            {
                action();
            }
        }

        private static void Raise<T>(Action<T> action, T value)
        {
            if (action != null)
            {
                action(value);
            }
        }
    }
}
