using System;
using UnityEngine;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	/// <summary>
	/// A view whose layout depends on orientation; currentView is the view that is active right
	/// now.
	/// </summary>
	public interface IOrientatedView : IMediatableView
	{
		event Action wireUp;
		void SetOrientation(ScreenOrientation orientation);		//Only for the top most view.
		IMediatableView currentView { get; }
	}
}
