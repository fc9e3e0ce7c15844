/*
 * Statistics gathered for one round: moves, score and skill use, companion usage and charging with
 * a per-move charge history, and extra moves and boosts bought. It also records objective items
 * required and collected, counts of special pieces created and merged, and cascade and combo
 * counts with histories. Finally it holds the result, stars, companion precharge data and usage
 * maps.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IRoundStats
	{
		int skillUseTime { get; set; }
		int moves { get; set; }
		int score { get; set; }

		int companionUsed { get; set; }
		int movesCompanionCharged { get; set; }
		/// <summary>
		/// The history lists hold ints, one entry per recorded value, next to the single running
		/// counters they accompany.
		/// </summary>
		List<int> movesCompanionChargedHistory { get; set; }
		int companionRequiredCharge { get; set; }
		int companionTotalCharge { get; set; }

		int extraMovesBought { get; set; }

		int extraBoostBought { get; set; }

		int objectiveItemsRequired { get; set; }
		int objectiveItemsCollected { get; set; }

		int singleMovesCreated { get; set; }
		int doubleMovesCreated { get; set; }
		int bulletsCreated { get; set; }
		int bombsCreated { get; set; }
		int rainbowsCreated { get; set; }
		int supersMerged { get; set; }

		int amountCascades { get; set; }
		int amountCombo { get; set; }
		int amountCascadesMax { get; set; }
		List<int> cascadesHistory { get; set; }
		List<int> possibleMovesHistory { get; set; }

		RoundStats.Result result { get; set; }
		IDictionary<string, int> itemsBought { get; set; }
		/// <summary>
		/// boostsUsed and purchasedBoostsUsed are keyed by BoostType, while itemsBought,
		/// prestartItems and stageItems are keyed by string.
		/// </summary>
		IDictionary<BoostType, int> boostsUsed { get; set; }
		IDictionary<BoostType, int> purchasedBoostsUsed { get; set; }
		IDictionary<string, int> prestartItems { get; set; }
		IDictionary<string, int> stageItems { get; set; }
		int stars { get; set; }
		int companionPrecharge { get; set; }
		int companionPrechargeHelpersAmount { get; set; }

		void Reset();
	}
}
