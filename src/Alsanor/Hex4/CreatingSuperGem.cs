using Entitas;
using UnityEngine;
using Alsanor.Hex4;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Describes a combo that is turning into a super gem.
    /// </summary>
    public class CreatingSuperGem : Hex4Component
    {
        // 3 or 4 item (currently only 4 supported)
        public int count;

        // first index of the combo
        public int index;

        // color of the combo type
        public ColorId colorId;

        public int direction;
    }
}
