/*
 * Sets up the three layered entities at one board index from level data: field, cover and item.
 * Each type is read from the level at the cell's column and scroll-adjusted row, and invisible
 * cells get fixed placeholder types instead. Fields and covers go straight to the item factory.
 * The item goes through the InitItem signal with initFromLevelData set, and visible normal gems
 * are recorded in the board's normal-gem index list.
 */
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
    public class InitBoardItemStack : strange.extensions.command.impl.Command
    {
        [Inject]
        public int index { get; set; }

        [Inject]
        public IDictionary<LayerId, Entity> entities { get; set; }

        [Inject]
        public bool isVisible { get; set; }

        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public ILevel level { get; set; }

        [Inject]
        public InitItemSignal initItem { get; set; }

        [Inject]
        public IItemFactory itemFactory { get; set; }

        public override void Execute()
        {
            // The entities dictionary must contain the Fields, Covers and Items keys, otherwise
            // the indexer throws KeyNotFoundException.
            AddField(entities[LayerId.Fields]);
            AddCover(entities[LayerId.Covers]);
            AddItem(entities[LayerId.Items]);
        }

        void AddField(Entity item)
        {
            var type = isVisible ? GetItemType("fields") : "-";
            itemFactory.InitField(item, type, index, true);
        }

        void AddItem(Entity item)
        {
            // Invisible cells get "+", which InitItem turns into a blocking gem.
            var type = isVisible ? GetItemType("items") : "+";

            // Only visible "*" cells are added to allNormalGemIndices. Placeholder cells never
            // are.
            if (isVisible && type == "*")
            {
                board.allNormalGemIndices.Add(index);
            }

            initItem.Dispatch(item, type, index, new InitItemOptionsVO
            {
                initFromLevelData = true
            });
        }

        void AddCover(Entity item)
        {
            // Only covers have a default: a missing cover entry becomes "-". Missing field or item
            // entries pass null on.
            var type = isVisible ? GetItemType("covers", "-") : "-";
            itemFactory.InitCover(item, type, index, true);
        }

        string GetItemType(string layerId, string defValue = null)
        {
            var gridX = board.GetGridX(index);
            // The row is shifted by the scroll offset. For example, grid row 2 with scrollOffset 5
            // reads level row 7.
            var gridY = board.GetGridY(index) + board.scrollOffset;
            return level.GetFromLayer(layerId, "types", gridX, gridY) ?? defValue;
        }
    }
}
