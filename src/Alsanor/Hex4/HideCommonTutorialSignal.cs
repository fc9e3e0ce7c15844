/*
 * StrangeIoC signal without arguments; dispatching it just notifies its listeners.
 */
using strange.extensions.signal.impl;
using strange.extensions.command.impl;
using UnityEngine;


namespace Alsanor.Hex4
{
	public class HideCommonTutorialSignal : Signal
	{
	}
}
