/*
 * Fires a rotating cannon along its current Rotating direction each time it is activated. Only
 * Activated is removed, so CannonShooting and Rotating stay and the cannon can fire again on a
 * later activation. The line is collected straight from the board with the cannon's own cell
 * excluded, then given staggered delays and shot. The item's existing Activated event is reused or
 * created and updated with the direction and delay. Items with DissolveAfterActivation also get a
 * Dissolve event and are removed and scored.
 */
using System.Collections.Generic;
using Entitas;
using Alsanor.Utils;

namespace Alsanor.Hex4 {
    public class CannonShootingSystem : ShootingSystem {
        [Inject]
        public RemoveAndScoreItemHelper removeAndScoreItem {
            get;
            set;
        }

        [Inject]
        public IPassiveSkillDataPerRound_Game passiveSkillDataPerRound_Game{get;set;}

        protected override int[] GetTypeIds(){
            return new int[]{ CId.BoardPosition, CId.CannonShooting, CId.Rotating, CId.Activated };
        }

        protected override void Process(Entity item){
            item.RemoveComponent(CId.Activated);

            int index = item.GetComponent<BoardPosition>(CId.BoardPosition).index;
            int direction = item.GetComponent<Rotating>(CId.Rotating).direction;
            System.Collections.Generic.Dictionary<int, int> indices = new System.Collections.Generic.Dictionary<int, int>();

            // The shooting direction is taken from Rotating, not derived from an activating cell
            // as the bullet and bomb do.
            board.CollectInDirection(index, direction, indices, false);
            List<int> affectedIndices = new List<int>(indices.Keys);

            // The collected set may contain the start cell; it is dropped so the cannon does not
            // shoot its own cell.
            if (affectedIndices.Contains(index)) {
                affectedIndices.Remove(index);
            }

            float damageDelay = 0.0f;

            if (item.HasComponent(CId.ItemEventsBaseDelay)) {
                damageDelay = item.GetComponent<Delay>(CId.ItemEventsBaseDelay).delay;
            }

            animationHelper.AddItemEventDelay(index, affectedIndices, settings.bulletAnimationDelay, damageDelay);
            Shoot(index, affectedIndices, false);

            ItemEvents itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            // An existing Activated event is looked up first, so repeated firing updates one entry
            // instead of appending another.
            ItemEvents.Event itemEvent = itemEvents.GetEventByID(ItemEventId.Activated);

            if (itemEvent == null) {
                itemEvent = new ItemEvents.Event {
                    id = ItemEventId.Activated
                };
                itemEvents.events.Add(itemEvent);
            }

            itemEvent.options["directions"] = new int[] { direction };
            itemEvent.delay = damageDelay;

            if (item.HasComponent(CId.DissolveAfterActivation)) {
                itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
                ItemEvents.Event evt = new ItemEvents.Event() {
                    id = ItemEventId.Dissolve
                };
                evt.AddBaseDelay(item);
                itemEvents.events.Add(evt);

                // Removes and scores the item with view removal and item spawning switched off, so
                // the view stays in place for the queued Dissolve event.
                removeAndScoreItem.Execute(item, new RemoveAndScoreItemHelper.Options() {
                    removeView = false,
                    spawnItem = false
                });
            }

            // The sound uses the same delay as the hit animations and the event.
            PlaySound play = item.AddComponent<PlaySound>(CId.PlaySound);
            play.audioId = AudioId.Bullet;
            play.delay = damageDelay;


            if(item.HasComponent(CId.Companion_Skill_Add))
            {
                passiveSkillDataPerRound_Game.UpdateCompanionFlag();
                item.RemoveComponent(CId.Companion_Skill_Add);
            }


       
        }

    }
}
