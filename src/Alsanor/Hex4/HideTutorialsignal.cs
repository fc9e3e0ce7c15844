/*
 * Argument-free StrangeIoC signal; its listeners take no parameters at all.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using strange.extensions.command.impl;


namespace Alsanor.Hex4
{
	public class HideTutorialSignal : Signal
	{
	}
}
