/*
 * Copies the score into the round stats and adds the cascade count to the history and the combo
 * total. It then resets the cascade count to zero. When the game is not won it also records
 * companion charge and counts moves that end with the companion ready.
 */
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public class UpdatedRoundStats : Command
	{
		[Inject] public bool gameWon { get; set; }
		[Inject] public IRoundStats roundStats { get; set; }
		[Inject] public IRound round { get; set; }
		[Inject] public IScore score { get; set; }
		[Inject] public ICompanion companion { get; set; }

		public override void Execute()
		{
			roundStats.score = score.amount;
			roundStats.cascadesHistory.Add(roundStats.amountCascades);
			roundStats.amountCombo += roundStats.amountCascades;
			roundStats.amountCascades = 0;

			if(!gameWon)
			{
				roundStats.companionRequiredCharge = companion.requiredCharge;
				roundStats.companionTotalCharge = (int)companion.totalCharge;
				if(companion.state == CompanionState.Ready)
				{
					roundStats.movesCompanionCharged++;
				}
			}
		}
	}
}
