/*
 * Payloadless StrangeIoC signal; bound listeners simply run when it is dispatched.
 */
using strange.extensions.signal.impl;
using strange.extensions.command.impl;
using UnityEngine;


namespace Alsanor.Hex4
{
	public class AdvanceTutorialSignal : Signal
	{
	}
}
