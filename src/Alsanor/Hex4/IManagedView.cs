/*
 * Mediatable, orientation-aware view that can be shown, hidden and animated by a named trigger.
 * Hide takes a callback, and the UI transition state is injected through a write-only property.
 */
using System;
using Alsanor.Strange.Mediators;
using UnityEngine;

namespace Alsanor.Hex4
{
	public interface IManagedView : IOrientatedView, IMediatableView
	{
		IUITransitionState uiTransitionState { set; }

		void Show();
		void Hide(Action callback);
		/// <summary>
		/// delayStart defaults to false and callback to null, so both can be left out.
		/// </summary>
		void TriggerAnimation(string animationTrigger, bool delayStart=false, Action callback=null);
	}
}
