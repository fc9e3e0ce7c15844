using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Lambda.Api.Objects;
using Alsanor.Lambda.Api.Objects.User;
using Alsanor.Lambda.Api.Storage;
using Alsanor.Signals;
using Alsanor.Lambda;
using System.Collections.Generic;


namespace Alsanor.Hex4
{
	/// <summary>
	/// Holds ad configs keyed by ad id; IsAdOn reports whether ads are enabled.
	/// </summary>
	public interface IAdConfigDic : IUpdateable
	{
		Dictionary<int, AdConfig> dic 		{ get; }

		IAdConfig GetAdConfig(int adID);

		bool IsAdOn();
	}

}
