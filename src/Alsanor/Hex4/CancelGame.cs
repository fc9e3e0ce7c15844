/*
 * Ends the current match with a Quit result by dispatching the match-end signal; nothing else is
 * changed here.
 */
using UnityEngine;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public class CancelGame : Command
	{
		public CancelGame()
		{
		}

		[Inject]
		public HandleMatchEndSignal handleMatchEnd {get;set;}

		[Inject]
		public IRoundStats roundStats {get; set;}

		[Inject]
		public ISettings settings {get; set;}

		public override void Execute()
		{
			handleMatchEnd.Dispatch (RoundStats.Result.Quit);
		}
	}
}
