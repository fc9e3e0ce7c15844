using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Hex4.Localization;
using Alsanor.Lambda.Api.Objects;
using Alsanor.Lambda.Api.Objects.User;
using Alsanor.Lambda.Api.Storage;
using Alsanor.Signals;
using Alsanor.Lambda;
using Alsanor.Hex4.Hud;


namespace Alsanor.Hex4
{
	/// <summary>
	/// View that shows or hides an arrow at a given position.
	/// </summary>
	public interface IArrowView : Alsanor.Strange.Mediators.IMediatableView {

		void Set(bool visible, ArrowPostion position);
	}
}
