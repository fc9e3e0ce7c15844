/*
 * Mutable state of the round being played: the move limit and moves, objective hitpoints,
 * progress, combo length, cascades, game mode, paused phase, hint flag, illegal moves and last
 * action type. It also holds the color spawning setup, from which GetRandomColor draws a color.
 * That draw can ignore the percentages, and colors can be excluded, restored or all cleared.
 * GetRandomItem returns a string item key chosen from a string-keyed percentage map, the same
 * shape as ILevel's item spawn maps.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IRound
	{
		bool isUserDrag { get; set; }
		bool createPossibleMove { get; set; }
		int maxMoves { get; set; }
		int moves { get; set; }

		int initialObjectiveHitpoints { get; set; }
		int objectiveHitpoints { get; set; }

		float progress { get; set; }
		int comboMinLength { get; set; }
		int cascades { get; set; }
		GameMode gameMode { get; set; }
		PhaseType pausedPhase { get; set; }
		bool showHint { get; set; }
		int illegalMoves { get; set; }
		IDictionary<ColorId, int> colorSpawnPercentages { get; set; }
		IList<ColorId> colorOrder { get; set; }
		LastActionType lastActionType { get; set; }
		/// <summary>
		/// Extra winning-condition amounts per item type are added here and read back through
		/// GetExtraWinningCondition.
		/// </summary>
		void AddToWinningCondition(ItemTypeId itemId, int amount);
		int GetExtraWinningCondition(ItemTypeId itemId);
		/// <summary>
		/// ignorePercentages defaults to false, so callers that omit it use colorSpawnPercentages.
		/// </summary>
		ColorId GetRandomColor(bool ignorePercentages = false);
		string GetRandomItem(IDictionary<string, int> spawnPercentages);
		void AddExcludesColor(ColorId id);
		void RemoveExcludeColor(ColorId id);
		void ClearExcludedColors();
		void Init();
		int GetLeftMoves();
	}
}
