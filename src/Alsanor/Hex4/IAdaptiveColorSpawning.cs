/*
 * Holds start and total connection counters, and computes a maximum connection count from gem
 * clusters, optionally counting extra connections.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
    public interface IAdaptiveColorSpawning
    {
        int connectionsStart { get; set; }
        int connectionsAll { get; set; }

		int GetMaxConnections(List<GemCluster> gemClusters, bool useExtraConnections = false);
    }
}
