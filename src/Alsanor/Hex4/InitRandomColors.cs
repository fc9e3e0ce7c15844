using System.Collections.Generic;
using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Sets the round's colours from the level (spawning order and percentages), the connection
    /// range adaptive colour spawning scales between, and gives every item the level left at
    /// ColorId.Random ("?" in the colours layer) a colour drawn from the round's percentages. A
    /// colour that would close a group of comboMinLength is redrawn, and the whole draw is repeated
    /// while the board offers no move.
    /// </summary>
    public class InitRandomColors : Command
    {
        const int BOARD_ATTEMPTS = 20;
        const int COLOR_ATTEMPTS = 10;

        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public ILevel level { get; set; }

        [Inject]
        public IRound round { get; set; }

        [Inject]
        public IColors colors { get; set; }

        [Inject]
        public IItemFactory itemFactory { get; set; }

        [Inject]
        public IItemHelper itemHelper { get; set; }

        [Inject]
        public IAdaptiveColorSpawning adaptiveColorSpawning { get; set; }

        [Inject]
        public FindGemClustersHelper findGemClusters { get; set; }

        [Inject]
        public IFindPossibleMovesHelper findPossibleMoves { get; set; }

        public override void Execute()
        {
            InitSpawning();
            InitConnections();

            List<int> randomIndices = new List<int>();
            foreach (int index in board.allIndices)
            {
                ItemColor itemColor = board.GetItemAt(LayerId.Items, index).GetComponent<ItemColor>(CId.ItemColor);
                if (itemColor != null && itemColor.id == ColorId.Random)
                {
                    randomIndices.Add(index);
                }
            }
            if (randomIndices.Count == 0)
            {
                return;
            }

            for (int attempt = 0; attempt < BOARD_ATTEMPTS; attempt++)
            {
                foreach (int index in randomIndices)
                {
                    GetItemColor(index).id = ColorId.Random;
                }
                foreach (int index in randomIndices)
                {
                    GetItemColor(index).id = PickColor(index);
                }
                if (HasPossibleMove())
                {
                    break;
                }
            }

            foreach (int index in randomIndices)
            {
                Entity item = board.GetItemAt(LayerId.Items, index);
                ApplyColor(itemFactory, item, index, GetItemColor(index).id);
            }
        }

        /// <summary>
        /// A normal gem is built again in the colour, which gives it its gem type, sprite and view;
        /// it keeps the saved colour code, so the level still saves it as random. Other items only
        /// change colour and update their view.
        /// </summary>
        public static void ApplyColor(IItemFactory itemFactory, Entity item, int index, ColorId color)
        {
            if (item.HasComponent(CId.Normal_Gem))
            {
                Serialization serialization = item.GetComponent<Serialization>(CId.Serialization);
                string colorCode = null;
                if (serialization != null)
                {
                    serialization.data.TryGetValue("colors", out colorCode);
                }
                itemFactory.InitNormalGem(item, index, color);
                if (colorCode != null)
                {
                    item.EnsureComponent<Serialization>(CId.Serialization).data["colors"] = colorCode;
                }
            }
            else
            {
                item.GetComponent<ItemColor>(CId.ItemColor).id = color;
                item.EnsureComponent(CId.UpdateViewColor);
            }
        }

        void InitSpawning()
        {
            List<ColorId> order = new List<ColorId>(level.colorSpawningOrder);
            Dictionary<ColorId, int> percentages = new Dictionary<ColorId, int>();
            foreach (KeyValuePair<ColorId, int> pair in level.colorSpawnPercentages)
            {
                if (pair.Value > 0)
                {
                    percentages[pair.Key] = pair.Value;
                }
            }

            if (order.Count == 0 && percentages.Count > 0)
            {
                order.AddRange(percentages.Keys);
            }
            else if (order.Count == 0)
            {
                order.AddRange(colors.allColors);
            }
            if (percentages.Count == 0)
            {
                foreach (ColorId color in order)
                {
                    percentages[color] = 1;
                }
            }

            round.colorOrder = order;
            round.colorSpawnPercentages = percentages;
        }

        /// <summary>
        /// Start is the largest gem connection of the board as it is; all is the one it reaches when
        /// every hittable item, droppable and creator has become a gem. AdjustColorSpawningPercentagesHelper
        /// moves from acsMin to acsMax between the two.
        /// </summary>
        void InitConnections()
        {
            List<GemCluster> clusters = new List<GemCluster>();
            findGemClusters.Execute(clusters, FindGemClustersHelper.Options.IgnoreEmpties);
            adaptiveColorSpawning.connectionsStart = adaptiveColorSpawning.GetMaxConnections(clusters, true);

            clusters.Clear();
            findGemClusters.Execute(clusters, FindGemClustersHelper.Options.UseAllHitableItems |
                FindGemClustersHelper.Options.UseDroppables | FindGemClustersHelper.Options.UseCreatorFields);
            adaptiveColorSpawning.connectionsAll = adaptiveColorSpawning.GetMaxConnections(clusters, true);
        }

        ItemColor GetItemColor(int index)
        {
            return board.GetItemAt(LayerId.Items, index).GetComponent<ItemColor>(CId.ItemColor);
        }

        ColorId PickColor(int index)
        {
            ColorId color = round.GetRandomColor(false);
            for (int i = 1; i < COLOR_ATTEMPTS && GetGroupSize(index, color) >= round.comboMinLength; i++)
            {
                color = round.GetRandomColor(false);
            }
            return color;
        }

        /// <summary>
        /// Size of the same-coloured matchable group the cell would join, itself included, using
        /// the matching rule of FindCombosHelper.
        /// </summary>
        int GetGroupSize(int start, ColorId color)
        {
            if (itemHelper.IsCoverConstrain(start))
            {
                return 0;
            }

            HashSet<int> group = new HashSet<int> { start };
            Stack<int> open = new Stack<int>();
            open.Push(start);
            while (open.Count > 0)
            {
                foreach (int neighbor in board.GetNeighborIndices(open.Pop()))
                {
                    if (group.Contains(neighbor) || itemHelper.IsCoverConstrain(neighbor))
                    {
                        continue;
                    }
                    ItemColor itemColor = GetItemColor(neighbor);
                    if (itemColor != null && itemColor.id == color)
                    {
                        group.Add(neighbor);
                        open.Push(neighbor);
                    }
                }
            }
            return group.Count;
        }

        bool HasPossibleMove()
        {
            List<PossibleMove> moves = new List<PossibleMove>();
            findPossibleMoves.Execute(moves, board.allIndices, true, true);
            return moves.Count > 0;
        }
    }
}
