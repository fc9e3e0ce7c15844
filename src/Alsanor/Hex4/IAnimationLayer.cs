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
	/// One animation layer of an avatar item, with its layer order and item id.
	/// </summary>
	public interface IAnimationLayer 
	{
		string animationName 				{ get; set; }
		int layer 				{ get; set; }
		int  item_id 		{ get; set; }
		int fpaps 				{ get; set; }
	}
}
