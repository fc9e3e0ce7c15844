/*
 * Updateable boost config giving the climber continue price and post-game packages, normal or
 * discounted, chosen by index.
 */
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Lambda;

namespace Alsanor.Hex4
{
	public interface IBoostsConfig : IUpdateable
	{
		int climberContinuePrice { get; }

		PostGamePackage GetDiscountPackage(int index);
		PostGamePackage GetPackage(int index);

	}
}
