/*
 * View with no members of its own that implements IDebugConnectorView.
 */
using Alsanor.Strange.Mediators;
using UnityEngine;

namespace Alsanor.Hex4{
	public class DebugConnectorView : MediatableView, IDebugConnectorView
	{

	
	}
}
