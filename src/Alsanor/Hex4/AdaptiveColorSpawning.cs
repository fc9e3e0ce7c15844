/*
 * Holds two connection counters that Reset zeroes after injection, and finds the largest
 * connection count among a list of gem clusters, optionally adding each cluster's extra
 * connections.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class AdaptiveColorSpawning : IAdaptiveColorSpawning
	{
		[PostConstruct]
		public void Reset()
		{
			connectionsStart = 0;
			connectionsAll = 0;
		}
		
		public int connectionsStart { get; set; }

		public int connectionsAll   { get; set; }
		
		public int GetMaxConnections(List<GemCluster> gemClusters, bool useExtraConnections = false)
		{
			// Starts at zero, so an empty cluster list returns 0.
			int maxConnections = 0;
			for (int i = 0, clusterCount = gemClusters.Count; i < clusterCount; ++i)
			{
				GemCluster cluster = gemClusters[i];
				maxConnections = System.Math.Max(maxConnections, cluster.amountConnections + (int)(useExtraConnections ? cluster.amountExtraConnections : 0f));
			}
			return maxConnections;
		}
	}
}
