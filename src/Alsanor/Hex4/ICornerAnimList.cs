/*
 * Keeps corner animations in a dictionary keyed by int and looks one up by level.
 */
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Lambda;
using System.Collections.Generic;


namespace Alsanor.Hex4
{
	public interface ICornerAnimList : IUpdateable
	{
		Dictionary<int, ICornerAnim> cornerAnimList { get; }
		ICornerAnim GetCornerAnimByLevel(int level);
	}
}
