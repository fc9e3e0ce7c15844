/*
 * Handles an activated color-shooting item. It hits every layer at the item's cell, records an
 * Activated event, and dispatches SpawnItemOnColorsSignal with the activation color, the tag "s",
 * an empty index list and the item's index. The item is then marked for destruction. ColorShooting
 * is removed first so the entity leaves this system's collection.
 */
using System.Collections.Generic;
using Entitas;
using Alsanor.Utils;
using strange.extensions.signal.impl;
using Prineza;

namespace Alsanor.Hex4 {
    public class ColorShootingSystem : ColorHandlingSystem {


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
            return new int[]{ CId.BoardPosition, CId.ColorShooting, CId.Activated };
        }

        protected override void Process(Entity item){
            int index = item.GetComponent<BoardPosition>(CId.BoardPosition).index;
            // Taken from Activated, which is still present because this system never removes it.
            ColorId colorId = GetColorId(item);

            HitItem(item);

            item.RemoveComponent(CId.ColorShooting);

            ItemEvents itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            ItemEvents.Event itemEvent = new ItemEvents.Event {
                id = ItemEventId.Activated
            };
            itemEvents.events.Add(itemEvent);

            var affectedIndex = new List<int>();
            // The color goes out in a ReturnValue and the index list is passed empty; neither is
            // read after the dispatch.
            var colorIdRet = new ReturnValue<ColorId> ();
            colorIdRet.value = colorId;
            spawnItemOnColors.Dispatch(colorIdRet, "s", affectedIndex, index);
            item.EnsureComponent<Damage>(CId.Damage).destroy = true;
        }

    }
}
