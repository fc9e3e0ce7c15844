/*
 * Holds the move in progress: origin and target ints and whether a drag has started.
 */
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Lambda;


namespace Alsanor.Hex4
{
	public interface ICurrentMove
	{
		int origin { get; set; }
		int target { get; set; }
		bool dragStarted { get; set; }
	}

}
