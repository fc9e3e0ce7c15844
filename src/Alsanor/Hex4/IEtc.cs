/*
 * Updateable miscellaneous settings that hold only the gacha cost.
 */
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public interface IEtc : IUpdateable
    {
        int gacha_cost {get; set;}
    }
}
