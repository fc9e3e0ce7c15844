/*
 * Reports the current screen orientation. Around a change it raises two events, one to prepare and
 * one after the change, each carrying the new orientation.
 */
using System;
using UnityEngine;

namespace Alsanor.Hex4
{
	public interface IScreenOrientationService
	{
		ScreenOrientation currentOrientation { get; }
		event Action<ScreenOrientation> prepareOrientationChange;
		event Action<ScreenOrientation> orientationHasChanged;
	}
}
