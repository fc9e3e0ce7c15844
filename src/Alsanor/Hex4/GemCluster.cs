/*
 * Cluster record; memberIndices starts as an empty list, both counts start at zero, and
 * amountExtraConnections is a float.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public class GemCluster
    {
        public GemCluster()
        {
            memberIndices = new List<int>();
        }

        public int amountConnections { get; set; }
        public float amountExtraConnections { get; set; }
        public List<int> memberIndices { get; set; }
    }
}
