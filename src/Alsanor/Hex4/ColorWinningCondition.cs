/*
 * Plain holder of a colour list and an amount; colors stays null until it is set.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public class ColorWinningCondition
    {
        public IList<ColorId> colors { get; set; }
        public int amount { get; set; }

        public ColorWinningCondition()
        {
        }
    }
}
