using System.Collections.Generic;
using Entitas;
using strange.extensions.command.impl;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Moves one spider per turn onto a free neighbouring gem: the spider's cell keeps a plain
    /// net and the new cell becomes the spider's net, then the spider views are rendered.
    /// </summary>
    public class HandleSpiderSpreading : Command
    {
        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public IItemFactory itemFactory { get; set; }

        [Inject]
        public IItemHelper itemHelper { get; set; }

        [Inject]
        public IGamePhases phases { get; set; }

        [Inject]
        public IRound round { get; set; }

        [Inject]
        public UpdateScoreAndObjectivesUIHelper updateScoreAndObjectivesUIHelper { get; set; }

        public override void Execute()
        {
            List<int> spiderIndices = FindSpiders();
            // Shuffled so the spider that moves is picked at random.
            spiderIndices.Shuffle();

            bool turnDone = false;
            for (int i = 0, max = spiderIndices.Count; i < max && !turnDone; i++)
            {
                int index = spiderIndices[i];
                var candidates = new List<int>(board.GetNeighborIndices(index));
                candidates.Shuffle();

                for (int j = 0, count = candidates.Count; j < count && !turnDone; j++)
                {
                    int targetIndex = candidates[j];
                    if (!CanSpreadTo(targetIndex))
                    {
                        continue;
                    }

                    MoveSpider(index, targetIndex);
                    turnDone = true;

                    // Each new net counts one more net towards the winning condition.
                    round.AddToWinningCondition(ItemTypeId.Net, 1);
                    updateScoreAndObjectivesUIHelper.Execute();
                }
            }

            phases.Enter(PhaseType.RenderSpiderViews);
        }

        List<int> FindSpiders()
        {
            var indices = new List<int>();
            for (int i = 0; i < board.count; i++)
            {
                Entity cover = board.GetItemAt(LayerId.Covers, i);
                if (!cover.HasComponent(CId.Factory) || itemHelper.IsCoverConstrain(i))
                {
                    continue;
                }
                if (cover.GetComponent<FactoryType>(CId.Factory).type == FactoryType.SPIDER)
                {
                    indices.Add(i);
                }
            }
            return indices;
        }

        /// <summary>
        /// A spider only walks onto an uncovered, unblocked gem that cream could also take.
        /// </summary>
        bool CanSpreadTo(int index)
        {
            Entity cover = board.GetItemAt(LayerId.Covers, index);
            Entity item = board.GetItemAt(LayerId.Items, index);
            return cover.HasComponent(CId.None) && item.HasComponent(CId.Infectable) && !itemHelper.IsBlocked(index);
        }

        void MoveSpider(int index, int targetIndex)
        {
            Entity spider = board.GetItemAt(LayerId.Covers, index);
            Entity target = board.GetItemAt(LayerId.Covers, targetIndex);

            itemFactory.InitNetFactoryCover(target, targetIndex, false, 1);
            // The new cell shows a plain net; the spider itself arrives with the handed-over view.
            target.GetComponent<ViewComponent>(CId.ViewComponent).prefabId = PrefabAssetPath.BOARD_ITEM_NET_ITEM;

            // The old cell stays a net with its hitpoints and view, only without the spider.
            spider.RemoveComponent(CId.Factory);
            spider.GetComponent<ItemType>(CId.ItemType).id = ItemTypeId.Net;
            spider.EnsureComponent<Serialization>(CId.Serialization).data["types"] = "Z";
            spider.GetComponent<ViewComponent>(CId.ViewComponent).prefabId = PrefabAssetPath.BOARD_ITEM_NET_ITEM;

            // HandOverViewsSystem fills in the target view once the new net has one.
            spider.EnsureComponent<HandOverSubView>(CId.HandOverView).handOverTarget = target;

            ItemEvents itemEvents = spider.EnsureComponent<ItemEvents>(CId.ItemEvents);
            var moveEvent = new ItemEvents.Event() { id = ItemEventId.Spider_Move };
            // The spider walks in its own view's space, so the target is the offset between the
            // two cells.
            moveEvent.options["targetPosition"] = board.GetScreenPos(targetIndex) - board.GetScreenPos(index);
            moveEvent.options["targetView"] = null;
            itemEvents.events.Add(moveEvent);
        }
    }
}
