/*
 * Keeps dice and bonus buff lists, updates bonuses from JSON, picks a buff by percent, and picks a
 * random bonus from gold, boss and mini flags.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public interface IDiceBuffDic : IUpdateable
    {
        List<IDiceBuff> diceBuffList {get;}

        List<IDiceBuff> bonusBuffList {get;}

        void UpdateBonus(JSONNode data);

        IDiceBuff GetDiceBuff (int percent);

        IDiceBuff GetBonusBuff (int percent);

        IDiceBuff GetRandomBonusBuff (bool is_gold, bool hasBoss, bool isMini);
    }
}
