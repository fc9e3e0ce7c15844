/*
 * Turns the chosen tile into a black-hole item, marks it activated, then walks its neighbours and
 * queues a spiral-in animation toward it for each item with hitpoints. Neighbours whose cover
 * carries DestroyStopping are skipped entirely. In the other neighbours, empty items lose
 * DestroyStopping. Each queued event also raises that item's base delay, so events added to the
 * item later wait behind the spiral.
 */
using UnityEngine;
using System.Collections.Generic;
using Entitas;
using Alsanor.Utils;

namespace Alsanor.Hex4{
    public class ActivateBombClassicCompanion : ActivatePlaceSpecialCompanion{

        protected override void InitSpecial(Entity item, int index)
        {
            skillType = CompanionTypeId.BombClassic;
            itemFactory.InitBlackHole(item, index);
            item.AddComponent<Activated>( CId.Activated );
            IList<int> neighbors = board.GetNeighborIndices(index);
            float delay = 0f;
            for (int i=0; i < neighbors.Count; i++) {
                int neighborIndex = neighbors[i];
                Entity cover = board.GetItemAt(LayerId.Covers, neighborIndex);
                // A DestroyStopping cover shields the whole neighbour cell, so none of its items
                // get the spiral event.
                if (cover.HasComponent(CId.DestroyStopping))
                {
                    continue;
                }

                IList<Entity> items = board.GetItemsAt(neighborIndex);
                foreach (Entity neighborItem in items) {
                    if (neighborItem.HasComponent(CId.Empty)) {
                        neighborItem.PreventComponent(CId.DestroyStopping);
                    }

                    if (neighborItem.HasComponent(CId.Hitpoints)) {
                        AttachSpiralInEvent(neighborItem, index, delay);
                    }
                }
                delay += 0f;
            }

        }

        private void AddToObjective(Entity item) {
            ItemType itemType = item.GetComponent<ItemType>(CId.ItemType);
            objectives.AddType(itemType.id, 1);

            if (item.HasComponent(CId.ItemColor)) {
                ItemColor itemColor = item.GetComponent<ItemColor>(CId.ItemColor);
                objectives.AddColor(itemColor.id, 1);
            }
        }

        /// <summary>
        /// The event targets the screen position of the black-hole tile and adds the passed delay
        /// on top of what AddBaseDelay sets. The item's ItemEventsBaseDelay then grows by delay +
        /// 1; e.g. a base of 0 and a delay of 0 leaves the base at 1.
        /// </summary>
        private void AttachSpiralInEvent(Entity item, int index, float delay) {
            ItemEvents itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            ItemEvents.Event itemEvent = new ItemEvents.Event();
            itemEvent.id = ItemEventId.SpiralIn;
            itemEvent.options = new Dictionary<string, object>(){
                { "targetPosition", board.GetScreenPos(index) }
            };
            itemEvent.AddBaseDelay(item);
            itemEvent.delay += delay;
            itemEvents.events.Add(itemEvent);

            Delay baseDelay = item.EnsureComponent<Delay>(CId.ItemEventsBaseDelay);
            baseDelay.delay += delay + 1;
        }
    }
}
