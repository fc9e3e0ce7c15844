/*
 * Handles an activated color-exploding item. It hits every layer at the item's cell, records an
 * Activated event, and dispatches SpawnItemOnColorsSignal with the activation color, the tag "b",
 * an empty index list and the item's index. The item is then marked for destruction.
 * ColorExploding is removed so each activation is processed once.
 */
using System.Collections.Generic;
using Entitas;
using Alsanor.Utils;
using strange.extensions.signal.impl;
using Prineza;
namespace Alsanor.Hex4 {

    public class ColorExplodingSystem : ColorHandlingSystem {

        [Inject]
        public SpawnItemOnColorsSignal spawnItemOnColors {
            get;
            set;
        }

        [Inject]
        public ISettings settings {
            get;
            set;
        }

        [Inject]
        public IItemFactory itemFactory {
            get;
            set;
        }

        protected override int[] GetTypeIds(){
            return new int[]{ CId.BoardPosition, CId.ColorExploding, CId.Activated };
        }

        protected override void Process(Entity item){
            int index = item.GetComponent<BoardPosition>(CId.BoardPosition).index;
            // Read while Activated is still present, because GetColorId takes the color from that
            // component.
            ColorId colorId = GetColorId(item);

            HitItem(item);

            item.RemoveComponent(CId.ColorExploding);

            ItemEvents itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            ItemEvents.Event itemEvent = new ItemEvents.Event {
                id = ItemEventId.Activated
            };
            itemEvents.events.Add(itemEvent);

            var affectedIndex = new List<int>();
            // The color is wrapped in a ReturnValue, as ColorSolvingSystem does before reading it
            // back. Here neither it nor the index list is read after the dispatch.
            var colorIdRet = new ReturnValue<ColorId> ();
            colorIdRet.value = colorId;
            spawnItemOnColors.Dispatch(colorIdRet, "b", affectedIndex, index);

            item.EnsureComponent<Damage>(CId.Damage).destroy = true;

        }

    }
}
