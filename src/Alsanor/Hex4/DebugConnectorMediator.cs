/*
 * Mediator for IDebugConnectorView with injected win and loss signals and an empty OnRegister.
 */
using Alsanor.Strange.Mediators;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class DebugConnectorMediator : Mediator<IDebugConnectorView>
	{
		[Inject]
		public HandleWinSignal handleWin{ get; set; }

		[Inject]
		public HandleLossSignal handleLoss{ get; set; }

		public override void OnRegister ()
		{

			
		}
	}
}
