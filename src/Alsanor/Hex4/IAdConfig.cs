/*
 * Read-only ad settings, loaded as an updateable config: an ad ID, a times count and an interval.
 */
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Lambda;


namespace Alsanor.Hex4
{
	public interface IAdConfig : IUpdateable
	{
		int adID { get; }
		int times { get; }
		int interval { get; }
	}
}
