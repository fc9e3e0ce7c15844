/*
 * Places a black hole at the chosen cell, activates it and pulls in its neighbours: every entity
 * with Hitpoints on an adjacent cell gets a SpiralIn event aimed at the black hole's screen
 * position.
 */
using System.Collections.Generic;
using Entitas;
using UnityEngine;

namespace Alsanor.Hex4 {
    public class BoostActivateBombClassicCompanion : BoostPlaceSpecialCompanion {
        public BoostActivateBombClassicCompanion ()
        {
        }

        protected override void InitSpecial (Entity item, int index)
        {
            itemFactory.InitBlackHole(item, index);
            item.AddComponent<Activated>(CId.Activated);
            
            IList<int> indices = board.GetNeighborIndices(index);
            // delay stays 0 in this loop, so each SpiralIn starts at its item's own base delay.
            float delay = 0f;
            for (int i = 0; i < indices.Count; i++) {
                int neighborIndex = indices[i];          
                IList<Entity> itemsAt = board.GetItemsAt(neighborIndex);
                foreach (Entity itemAt in itemsAt) {
                    if (itemAt.HasComponent(CId.Hitpoints))
                    {
                        AttachSpiralInEvent(itemAt, index, delay);
                    }
                }
            }
        }

        private void AttachSpiralInEvent(Entity item, int index, float delay)
        {
            ItemEvents events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            ItemEvents.Event itemEvent = new ItemEvents.Event {
                id = ItemEventId.SpiralIn,
                options = new Dictionary<string, object> {
                    { "targetPosition", board.GetScreenPos(index) }
                },
            };
            itemEvent.AddBaseDelay(item);
            itemEvent.delay += delay;
            events.events.Add(itemEvent);

            // The base delay is raised only after AddBaseDelay has run, so the SpiralIn keeps the
            // old value and later events on that item start 0.1 later; with delay 0 and a base of
            // 0.2, the event runs at 0.2 and the base becomes 0.3.
            Delay comp = item.EnsureComponent<Delay>(CId.ItemEventsBaseDelay);
            comp.delay += delay + 0.1f;
        }
    }
}
