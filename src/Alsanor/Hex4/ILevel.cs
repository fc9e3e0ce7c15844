/*
 * Describes one level: identity, board size, move limit, boss and spawning set names, companion
 * setup, and the spawn, prevent and ensure rules. It also holds the winning conditions by type,
 * skill, color and minimum score, and the star thresholds. Per-cell data is held in layers
 * addressed by a layer id, a type id and x,y coordinates, and it can be read and written one cell
 * at a time or fetched as a LevelMatrix. Clone produces a separate ILevel, and Serialize writes
 * the level out as a string-keyed dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
	public interface ILevel : IUpdateable
	{
		string id { get; set; }
		string name { get; set; }
		int levelNum { get; set; }
		int width { get; set; }
		int height { get; set; }
		int maxMoves { get; set; }
		string bossName { get; set; }
		string spawningSetName { get; set; }
		CompanionTypeId companionType { get; set; }
		int companionRequiredCharge { get; set; }
		bool superMergingEnabled { get; set; }

		IList<ItemTypeId> preventItems { get; set; }
		IDictionary<ItemTypeId, int> ensureItems { get; set; }
		IList<int> starThresholds { get; set; }
		IDictionary<ItemTypeId, int> typeWinningConditions { get; set; }
		Dictionary<CompanionTypeId, int> skillWinningConditions { get; set; }
		IList<ColorWinningCondition> colorWinningConditions { get; set; }
		IDictionary<ColorId, int> colorSpawnPercentages { get; set; }
		/// <summary>
		/// These spawn maps are keyed by string rather than ItemTypeId. This matches the dictionary
		/// type that IRound.GetRandomItem accepts.
		/// </summary>
		IDictionary<string, int> itemSpawnPercentages { get; set; }
		IDictionary<string, int> itemSpawnMin { get; set; }
		IDictionary<string, int> itemSpawnMax { get; set; }
		IDictionary<string, int> itemTotalSpawnMin { get; set; }
		IDictionary<string, int> itemTotalSpawnMax { get; set; }
		List<ColorId> colorSpawningOrder { get; set; }

		int minScoreWinningCondition { get; set; }
		bool movesOver { get; set; }
		int acsMin { get; set; }
		int acsMax { get; set; }

		/// <summary>
		/// hasBoss is read-only, unlike the other level properties.
		/// </summary>
		bool hasBoss { get; }

		/// <summary>
		/// A single cell value is read and written as a string, at column x and row y of the given
		/// layer and type.
		/// </summary>
		string GetFromLayer(string layerId, string typeId, int x, int y);
		void SetToLayer(string layerId, string typeId, int x, int y, string value);
		bool IsObjectiveType(ItemTypeId typeId);
		LevelMatrix GetMatrix(string layerId, string typeId);

		ILevel Clone();
		IDictionary<string, object> Serialize();
		int GetStarsForScore(int score);
	}
}
