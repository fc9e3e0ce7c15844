/*
 * Holds one boost purchase as plain settable data: a board position given by x and y, the skill
 * involved and the boost type.
 */
using UnityEngine;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class BoostPurchase : IBoostPurchase
    {
        public int x
        {
            get;
            set;
        }

        public int y
        {
            get;
            set;
        }

        public ISkill skill
        {
            get;
            set;
        }

        public BoostType type
        {
            get;
            set;
        }
    }
}
