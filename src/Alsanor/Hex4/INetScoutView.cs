/*
 * View for network status. It shows a wait state, an error with text, and kick-out and maintenance
 * screens, hides all of them at once, and raises retry and restart events.
 */
using System;
using Alsanor.Strange.Mediators;
using UnityEngine;

namespace Alsanor.Hex4
{
	public interface INetScoutView : IMediatableView
	{
		event Action onRetry;
		event Action onRestart;
		void ShowWait();
		void ShowNetError(string errorText); 
		void HideAll();
		void ShowKickOut();
		void ShowMaintain();
	}
}
