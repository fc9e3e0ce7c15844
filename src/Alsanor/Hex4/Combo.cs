/*
 * Group of board field indices with a center index and a move direction.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public class Combo
    {
        /// <summary>
        /// Copies the list, so later changes to the caller's list do not reach items; center starts
        /// at -1 and moveDirection at 0.
        /// </summary>
        public Combo(IList<int> list)
        {
            center = -1;
            items = new List<int>(list);
        }

        public Combo()
        {
            center = -1;
            items = new List<int>();
            moveDirection = 0;
        }

        public int moveDirection
        {
            get;
            set;
        }

        public int center
        {
            get;
            set;
        }

        /// <summary>
        /// Field indices
        /// </summary>
        public IList<int> items
        {
            get; private set;
        }
    }
}
