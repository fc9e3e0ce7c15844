/*
 * Holds miscellaneous settings; Update reads gacha_cost from the "GACHA_COST_KEY" entry of the
 * nested "content" node, defaulting to 0.
 */
using UnityEngine;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class Etc : IEtc
    {
        private const string GACHA_COST_KEY = "GACHA_COST_KEY";
        public Etc()
        {
        }

        public int gacha_cost
        {
            get;
            set;
        }

        public void Update(JSONNode data)
        {
            JSONNode content = data.GetNode("content", null);
            gacha_cost = content.GetInt(GACHA_COST_KEY, 0);
        }
    }
}
