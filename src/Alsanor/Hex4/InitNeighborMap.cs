using System.Collections.Generic;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Fills the board's neighbour maps. Columns are vertical and odd columns sit half a cell
    /// higher than even ones (see Board.GetScreenY), so the diagonal neighbours of an even column
    /// are in the same and the next row, those of an odd column in the previous and the same row.
    /// Only cells inside the width x height grid are neighbours.
    /// </summary>
    public class InitNeighborMap : Command
    {
        [Inject]
        public IBoard board { get; set; }

        public override void Execute()
        {
            var neighborDirectionMap = new List<IDictionary<int, int>>(board.count);
            var directionNeighborMap = new List<IDictionary<int, int>>(board.count);
            var neighborsIndices = new List<IList<int>>(board.count);

            for (int index = 0; index < board.count; index++)
            {
                int x = board.GetGridX(index);
                int y = board.GetGridY(index);

                var byNeighbor = new Dictionary<int, int>();
                var byDirection = new Dictionary<int, int>();
                var neighbors = new List<int>();

                // Clockwise from north, so neighbour lists follow the direction order.
                for (int direction = 0; direction < BoardNeighbors.COUNT; direction++)
                {
                    int nx = x + GetOffsetX(direction);
                    int ny = y + GetOffsetY(direction, x);
                    if (nx < 0 || nx >= board.width || ny < 0 || ny >= board.height)
                    {
                        continue;
                    }

                    int neighbor = board.GetIndex(nx, ny);
                    byDirection[direction] = neighbor;
                    byNeighbor[neighbor] = direction;
                    neighbors.Add(neighbor);
                }

                neighborDirectionMap.Add(byNeighbor);
                directionNeighborMap.Add(byDirection);
                neighborsIndices.Add(neighbors);
            }

            board.neighborDirectionMap = neighborDirectionMap;
            board.directionNeighborMap = directionNeighborMap;
            board.neighborsIndices = neighborsIndices;
        }

        static int GetOffsetX(int direction)
        {
            switch (direction)
            {
                case BoardNeighbors.NORTH_EAST:
                case BoardNeighbors.SOUTH_EAST:
                    return 1;
                case BoardNeighbors.SOUTH_WEST:
                case BoardNeighbors.NORTH_WEST:
                    return -1;
            }
            return 0;
        }

        static int GetOffsetY(int direction, int x)
        {
            bool odd = x % 2 != 0;
            switch (direction)
            {
                case BoardNeighbors.NORTH:
                    return -1;
                case BoardNeighbors.SOUTH:
                    return 1;
                case BoardNeighbors.NORTH_EAST:
                case BoardNeighbors.NORTH_WEST:
                    return odd ? -1 : 0;
                case BoardNeighbors.SOUTH_EAST:
                case BoardNeighbors.SOUTH_WEST:
                    return odd ? 0 : 1;
            }
            return 0;
        }
    }
}
