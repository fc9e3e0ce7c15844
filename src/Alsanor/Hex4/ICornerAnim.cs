/*
 * Updateable corner animation entry with a level, a pinMap flag and an animation name.
 */
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Lambda;


namespace Alsanor.Hex4
{
	public interface ICornerAnim : IUpdateable
	{
		int level { get; }
		bool pinMap { get; }
		string cornerAni { get; }
	}
}
