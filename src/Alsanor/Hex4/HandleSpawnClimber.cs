using System.Collections.Generic;
using Entitas;
using strange.extensions.command.impl;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Turns one free gem on a climber spawn field into a climber of the same colour, at most one
    /// per turn, while the board holds fewer climbers than are still wanted.
    /// </summary>
    public class HandleSpawnClimber : Command
    {
        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public ILevel level { get; set; }

        [Inject]
        public IRound round { get; set; }

        [Inject]
        public IObjectives objectives { get; set; }

        [Inject]
        public IItemFactory itemFactory { get; set; }

        [Inject]
        public IItemHelper itemHelper { get; set; }

        public override void Execute()
        {
            List<int> spawnFields = itemHelper.GetIndices(ItemTypeId.SpawnClimberField);
            if (spawnFields.Count == 0 || itemHelper.AmountOnBoard(ItemTypeId.Climber) >= GetWantedClimbers())
            {
                return;
            }

            var candidates = new List<int>();
            foreach (int index in spawnFields)
            {
                // Only a plain gem is replaced, so no goal item or special piece is lost.
                Entity item = board.GetItemAt(LayerId.Items, index);
                if (item.HasComponent(CId.Normal_Gem) && !itemHelper.IsBlocked(index) && !itemHelper.IsCoverConstrain(index))
                {
                    candidates.Add(index);
                }
            }

            if (candidates.Count == 0)
            {
                return;
            }

            int spawnIndex = candidates.Random();
            Entity gem = board.GetItemAt(LayerId.Items, spawnIndex);
            // The climber keeps the gem's colour, so the settled board gets no new combo.
            ColorId colorId = gem.GetComponent<ItemColor>(CId.ItemColor).id;
            itemFactory.InitClimber(gem, spawnIndex, colorId);

            ItemEvents itemEvents = gem.EnsureComponent<ItemEvents>(CId.ItemEvents);
            itemEvents.events.Add(new ItemEvents.Event() { id = ItemEventId.Spawning });
        }

        /// <summary>
        /// With a climber goal, as many as the goal still needs; without one, one climber at a
        /// time.
        /// </summary>
        int GetWantedClimbers()
        {
            int goal;
            if (!level.typeWinningConditions.TryGetValue(ItemTypeId.Climber, out goal))
            {
                return 1;
            }
            return goal + round.GetExtraWinningCondition(ItemTypeId.Climber) - objectives.GetTypeCount(ItemTypeId.Climber);
        }
    }
}
