/*
 * Signal whose listeners receive a single TutorialViewData argument per dispatch.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using strange.extensions.command.impl;


namespace Alsanor.Hex4
{
	public class ShowTutorialStepSignal : Signal<TutorialViewData>
	{
	}
}
