/*
 * Mediatable view for an arrow, shown or hidden and placed at an ArrowPostion in a single Set
 * call.
 */
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Lambda;


namespace Alsanor.Hex4
{
	public interface IArrowView : Alsanor.Strange.Mediators.IMediatableView {

		void Set(bool visible, ArrowPostion position);
	}
}
