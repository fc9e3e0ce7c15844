/*
 * Turns the size of the biggest gem cluster on the board into a budget of colour weight and
 * spreads it over the round's colours in order. Execute collects the clusters and asks
 * adaptiveColorSpawning for the largest connection count. CalculateTotalColors maps that count on
 * a log scale, adds a per-level offset from GetACSOffset, and clamps the result. Execute then
 * deals the budget out in slices of WEIGHT_FULL and replaces round.colorSpawnPercentages with the
 * resulting weight map.
 */
using System.Collections.Generic;
using System;
using ColorId = System.Byte;

namespace Alsanor.Hex4
{
	public class AdjustColorSpawningPercentagesHelper
    {
		private const int COLORS_MIN = 20;
		private const int COLORS_MAX = 96;
		private const int COLORS_MULTIPLIER = 61;
		private const int COLORS_OFFSET = -27;
		private const int WEIGHT_FULL = 16;

		[Inject] public FindGemClustersHelper findGemClusters  { get; set; }
		[Inject] public IAdaptiveColorSpawning adaptiveColorSpawning  { get; set; }
		[Inject] public IRound round  { get; set; }
		[Inject] public ILevel level  { get; set; }

		public void Execute()
        {
			List<GemCluster> gemClusters = new List<GemCluster> ();
			findGemClusters.Execute (gemClusters, FindGemClustersHelper.Options.IgnoreEmpties);
			int maxConnections = adaptiveColorSpawning.GetMaxConnections (gemClusters, true);
			int totalColors = CalculateTotalColors (maxConnections);

			Dictionary<ColorId, int> colorWeights = new Dictionary<ColorId, int> ();
			IList<ColorId> colorIds = round.colorOrder;
			// Colours are filled in round.colorOrder, each taking up to 16; for 40 they get 16, 16
			// and 8. Colours past the point where the budget runs out get no entry at all.
			for (int i = 0, len = colorIds.Count; i < len; i++) {
				ColorId colorId = colorIds [i];
				if (totalColors >= WEIGHT_FULL) {
					colorWeights [colorId] = WEIGHT_FULL;
				} else {
					colorWeights [colorId] = totalColors;
				}
				totalColors -= WEIGHT_FULL;
				if (totalColors <= 0)
					break;
			}
        
			round.colorSpawnPercentages = colorWeights;
        }

        /// <summary>
        /// For 100 connections with offset 0: log10 is 2, so 2*61-27 gives 95, which is inside
        /// 20..96. For 10 connections the same sum gives 34.
        /// </summary>
        private int CalculateTotalColors(int connections)
        {
			int totalColors = (int)Math.Round (Math.Log10 (connections) * COLORS_MULTIPLIER + COLORS_OFFSET + GetACSOffset (connections));
			int clampedTotalColors = Math.Min (Math.Max (totalColors, COLORS_MIN), COLORS_MAX);
			return clampedTotalColors;
        }

		/// <summary>
		/// Scales from level.acsMin to level.acsMax by where connections falls between
		/// connectionsStart and connectionsAll. For start 10, all 30, 20 connections, min 0 and max
		/// 10: t is 0.5 and the offset is 5.
		/// </summary>
		private int GetACSOffset(int connections)
		{
			if (level.acsMin == level.acsMax)
				return level.acsMin;

			// If connectionsAll is not above connectionsStart, t stays 1 and the result is acsMax.
			float t = 1.0f;
			if (adaptiveColorSpawning.connectionsAll > adaptiveColorSpawning.connectionsStart) {
				connections = Math.Max (adaptiveColorSpawning.connectionsStart, connections);
				connections = Math.Min (adaptiveColorSpawning.connectionsAll, connections);
				t = ( (float)connections - adaptiveColorSpawning.connectionsStart) / (adaptiveColorSpawning.connectionsAll - adaptiveColorSpawning.connectionsStart);
			}

			// The int cast drops the fraction of the scaled span.
			int offset = level.acsMin + (int)(t * (level.acsMax - level.acsMin));
			return offset;
		}
	}
}
