/*
 * Updateable per-level settings: energy, background, level number, energy, coin and first-time
 * awards, and a hard mark. It also holds discounted start items and level items, listed or found
 * by prop id.
 */
using System.Collections.Generic;

using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public interface ICustomLevel : IUpdateable
    {
        int energy {get; set;}
        string bg {get; set;}
        int level {get; set;}
        int energy_award {get; set;}
        int coin_award {get; set;}
        int first_award { get; set; }

		int hard_mark { get; set; }

        List<StartItemDiscountInfo> GetStartItems();

        List<LevelItemDiscountInfo> GetLevelItems();

		StartItemDiscountInfo GetStartItemByPropID(int propID);
		LevelItemDiscountInfo GetLevelItemByPropID(int propID);
    }
}
