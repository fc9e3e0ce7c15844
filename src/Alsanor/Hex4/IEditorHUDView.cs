/*
 * Level editor HUD view. It raises events for play, close with a bool, add, subtract, brush
 * selection, and cycling or setting the brush and category by int. It takes a brush sprite id,
 * write-only category keys and a visibility flag.
 */
using Alsanor.Strange.Mediators;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
    public interface IEditorHUDView : IWireableView, IMediatableView
    {
        void SetBrush(string spriteId);
        event Action onSelectBrush;
        event Action onPlay;
        event Action<bool> onClose;
        event Action onAdd;
        event Action onSubtract;
        event Action<int> onCycleBrush;
        event Action<int> onCycleCategory;
        event Action<int> onSetBrush;
        event Action<int> onSetCategory;

		IList<KeyCode> categoryKeys { set; }
		bool isVisible { get; set; }
    }
}
