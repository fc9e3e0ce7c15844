/*
 * Describes one package offered after a game: a price, extra moves and a list of boost types.
 * Update rebuilds it from a JSON node, with price and moves defaulting to 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Alsanor.Utils;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// 小浣熊随机出的商品
    /// </summary>
    public class PostGamePackage : IUpdateable
    {
        /// <summary>
        /// 价格
        /// </summary>
        public int price
        {
            get;
            set;
        }
        /// <summary>
        /// 购买后获得的移动步数
        /// </summary>
        public int moves
        {
            get;
            set;
        }
        /// <summary>
        /// 购买后获得的boosts类型集合
        /// </summary>
        public IList<BoostType> boosts
        {
            get;
            set;
        }

        public void Update(JSONNode data)
        {
            // A new list is made on each Update, so boosts from an earlier call are not kept.
            boosts = new List<BoostType>();
            price = data.GetInt("price", 0);
            moves = data.GetInt("moves", 0);
            JSONArray boostsArray = data.GetCollection("boosts", null);
            for (int i = 0; i < boostsArray.Count; i++)
            {
                var boostValue = boostsArray[i].AsString();
                // Each string in the "boosts" array is turned into a BoostType through
                // EnumUtils.ParseEnum, keeping the array's order.
                var boostType = EnumUtils.ParseEnum<BoostType>(boostValue);
                boosts.Add(boostType);
            }
        }
    }
}
