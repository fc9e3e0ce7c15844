using Entitas;
using strange.extensions.command.impl;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Replaces a removed piece that names its own spawning set (a thrown or placed question box)
    /// with an item drawn from that set, keeping the removed piece's colour and display delay.
    /// </summary>
    public class CustomSpawnItem : Command
    {
        [Inject]
        public int index { get; set; }

        [Inject]
        public Entity item { get; set; }

        [Inject]
        public string spawnSetName { get; set; }

        [Inject]
        public IEntityCache repo { get; set; }

        [Inject]
        public InitItemSignal initItem { get; set; }

        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public IGameConfig gameConfig { get; set; }

        [Inject]
        public IItemFactory itemFactory { get; set; }

        [Inject]
        public SpawnItemSignal spawnItem { get; set; }

        public override void Execute()
        {
            var spawningSet = gameConfig.GetSpawiningSet(spawnSetName);
            var spawningItem = spawningSet != null && spawningSet.items.Count > 0 ? GetSpawningItem(spawningSet) : null;

            // A set that is unknown or gives nothing falls back to the level's spawning set.
            if (spawningItem == null)
            {
                spawnItem.Dispatch(index, item);
                return;
            }

            Delay delayComponent = item.GetComponent(CId.ItemEventsBaseDelay) as Delay;
            ColorId colorId = (item.GetComponent(CId.ItemColor) as ItemColor).id;
            Entity newItem = repo.CreateEntity();
            // The piece that carries the objective of the spawn: the cover or field where there is
            // one, otherwise the item.
            Entity spawnedPiece = newItem;

            switch (spawningItem.type)
            {
                case "#":
                    itemFactory.InitNormalGem(newItem, index, colorId);
                    spawnedPiece = repo.CreateEntity();
                    itemFactory.InitCagedCover(spawnedPiece, index, false, spawningItem.hitpoints, string.Empty);
                    AddDelay(spawnedPiece, delayComponent);
                    board.SetItemAt(LayerId.Covers, spawnedPiece, index);
                    break;
                case "J":
                    itemFactory.InitNormalGem(newItem, index, colorId);
                    spawnedPiece = repo.CreateEntity();
                    itemFactory.InitTapeCover(spawnedPiece, index, false, spawningItem.hitpoints, string.Empty);
                    AddDelay(spawnedPiece, delayComponent);
                    board.SetItemAt(LayerId.Covers, spawnedPiece, index);
                    break;
                case "CC":
                    itemFactory.InitEmptyItem(newItem, index, LayerId.Items);
                    spawnedPiece = board.GetItemAt(LayerId.Fields, index);
                    itemFactory.InitCreatorFields(spawnedPiece, index, false, spawningItem.hitpoints);
                    AddDelay(spawnedPiece, delayComponent);
                    break;
                case "g":
                    itemFactory.InitCannonGem(newItem, index, colorId, 7);
                    break;
                case "c":
                    itemFactory.InitClimber(newItem, index, colorId);
                    break;
                default:
                    initItem.Dispatch(newItem, spawningItem.type, index,
                        new InitItemOptionsVO() { hitpoints = spawningItem.hitpoints, initFromLevelData = false });
                    break;
            }

            AddDelay(newItem, delayComponent);
            board.SetItemAt(LayerId.Items, newItem, index);

            // A spawned piece starts with no objective amount, so it does not count when it
            // appears.
            spawnedPiece.AddComponent<RegisterObjective>(CId.RegisterObjective).amount = 0;
        }

        static void AddDelay(Entity piece, Delay delayComponent)
        {
            if (delayComponent != null && delayComponent.delay > 0)
            {
                piece.RemoveComponent(CId.AddItemView);
                piece.AddComponent<DelayedAddItemView>(CId.DelayedAddItemView).timeLeft = delayComponent.delay;
            }
        }

        /// <summary>
        /// Picks by the accumulated probabilities, which rise through the set.
        /// </summary>
        static GameConfig.SpawingItem GetSpawningItem(GameConfig.SpawingSet spawningSet)
        {
            int total = spawningSet.items[spawningSet.items.Count - 1].accumulatedProbability;
            int random = SeededRandom.NextInt(total);
            foreach (var spawningItem in spawningSet.items)
            {
                if (random < spawningItem.accumulatedProbability)
                {
                    return spawningItem;
                }
            }
            return null;
        }
    }
}
