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


namespace Alsanor.Hex4
{
	/// <summary>
	/// Current swipe, from origin index to target index.
	/// </summary>
	public interface ICurrentMove
	{
		int origin { get; set; }
		int target { get; set; }
		bool dragStarted { get; set; }
	}

}
