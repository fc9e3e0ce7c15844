/*
 * StrangeIoC signal handing one string argument to its listeners.
 */
using strange.extensions.signal.impl;
using strange.extensions.command.impl;
using UnityEngine;


namespace Alsanor.Hex4
{
	public class CommonTutorialSignal : Signal<string>
	{
	}
}
