/*
 * Runs the base MoveEndCompanionHelper step at the end of a move and then checks the companion's
 * remaining moves.
 */
using Alsanor.Utils;
using strange.extensions.command.impl;

namespace Alsanor.Hex4{
	class MoveEndBombCompanion : MoveEndCompanionHelper
	{
		[Inject]
		public IRound round{ get; set; }


		public MoveEndBombCompanion ()
		{
		}

		public void Execute ()
		{
			base.Execute ();

			if (companion.remainingMoves == 0) 
			{
			}
		}
	}

}
