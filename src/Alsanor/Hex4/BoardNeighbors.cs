namespace Alsanor.Hex4
{
    /// <summary>
    /// Hex neighbour directions, numbered clockwise from north, so a direction times -60 degrees
    /// is its rotation and (d + 3) % 6 is the opposite. NONE and BEAM are never keys of
    /// board.directionNeighborMap.
    /// </summary>
    public static class BoardNeighbors
    {
        public const int NONE = -1;
        public const int NORTH = 0;
        public const int NORTH_EAST = 1;
        public const int SOUTH_EAST = 2;
        public const int SOUTH = 3;
        public const int SOUTH_WEST = 4;
        public const int NORTH_WEST = 5;

        public const int COUNT = 6;

        /// <summary>
        /// Move direction of an item that passes through a portal instead of falling to a neighbour.
        /// </summary>
        public const int BEAM = 6;

        public static int OPPOSITE_OF(int direction)
        {
            return (direction + COUNT / 2) % COUNT;
        }
    }
}
