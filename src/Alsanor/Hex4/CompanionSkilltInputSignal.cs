/*
 * Signal whose listeners get a single int argument on each dispatch.
 */
using strange.extensions.signal.impl;
using strange.extensions.command.impl;
using UnityEngine;


namespace Alsanor.Hex4
{
	public class CompanionSkilltInputSignal : Signal<int>
	{
	}
}
