/*
 * Internal view for picking a brush. Brushes are added by index and sprite id, and the view
 * reports selection by index, or closing, through events.
 */
using System;
using UnityEngine;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	interface ISelectBrushView : IWireableView, IMediatableView
	{
		event Action onClose;
		event Action<int> onSelect;
		void AddBrush(int index, string spriteId);
	}
}
