/*
 * StrangeIoC signal handing a TutorialViewData instance to its listeners.
 */
using strange.extensions.signal.impl;
using strange.extensions.command.impl;
using UnityEngine;


namespace Alsanor.Hex4
{
	public class ShowCommonTutorialStepSignal : Signal<TutorialViewData>
	{
	}
}
