/*
 * Keeps concrete AdConfig entries keyed by int ad ID, returns one as IAdConfig, and reports
 * whether ads are on.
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
	public interface IAdConfigDic : IUpdateable
	{
		Dictionary<int, AdConfig> dic 		{ get; }

		IAdConfig GetAdConfig(int adID);

		bool IsAdOn();
	}

}
