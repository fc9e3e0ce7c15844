/*
 * Fires a single line from an activated bullet item. The line runs in the direction derived from
 * the activating cell, or in ShootingDirection if present. Cells on the line get staggered hit
 * animations shifted by the item's base delay and are then shot. The item records an Activated
 * event and a bullet sound using that same delay, and is marked for destruction. Stone bombs are
 * instead returned to BulletShooting without Damage or Activated, and are counted toward
 * objectives.
 */
using System.Collections.Generic;
using Entitas;
using Alsanor.Utils;
using Prineza;
namespace Alsanor.Hex4 {

    public class BulletShootingSystem : ShootingSystem {

        [Inject]
        public IPassiveSkillDataPerRound_Game passiveSkillDataPerRound_Game{get;set;}

        [Inject]
        public IObjectives objectives {
            get;
            set;
        }

        protected override int[] GetTypeIds() {
            return new int[] { CId.BoardPosition, CId.BulletShooting, CId.Activated };
        }

        protected override void Process(Entity item) {
            // Read before any component changes; it is used only for the stone bomb objective
            // count.
            ItemType itemType = item.GetComponent<ItemType>(CId.ItemType);
            item.RemoveComponent(CId.BulletShooting);
            int index = item.GetComponent<BoardPosition>(CId.BoardPosition).index;
            int fromIndex = item.GetComponent<Activated>(CId.Activated).fromIndex;
            int direction = GetDirection(index, fromIndex);

            if (item.HasComponent(CId.ShootingDirection)) {
                direction = item.GetComponent<ShootingDirection>(CId.ShootingDirection).direction;
            }


            System.Collections.Generic.Dictionary<int, int> indices = new System.Collections.Generic.Dictionary<int, int>();

            CollectIndices(index, direction, indices, false);

            List<int> affectedIndices = new List<int>(indices.Keys);

            // Zero unless ItemEventsBaseDelay is present. The same value shifts the hit
            // animations, the Activated event and the sound, which keeps them in step.
            float damageDelay = 0.0f;

            if (item.HasComponent(CId.ItemEventsBaseDelay)) {
                damageDelay = item.GetComponent<Delay>(CId.ItemEventsBaseDelay).delay;
            }

            // Blocks direction effects on the bullet's own cell both along and against the firing
            // direction, as the bomb does for its main line.
            AddBlockDirectionEffect(index, direction);
            AddBlockDirectionEffect(index, BoardNeighbors.OPPOSITE_OF(direction));

            animationHelper.AddItemEventDelay(index, affectedIndices, settings.bulletAnimationDelay, damageDelay);
            Shoot(index, affectedIndices, true);

            ItemEvents itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            ItemEvents.Event itemEvent = new ItemEvents.Event {
                id = ItemEventId.Activated
            };

            itemEvent.options["directions"] = new int[] { direction };
            itemEvent.delay = damageDelay;


            // Offset 0 marks this as the single, central line.
            AddExcludeDirs(itemEvent, index, direction, 0);

            itemEvents.events.Add(itemEvent);

            PlaySound play = item.AddComponent<PlaySound>(CId.PlaySound);
            play.audioId = AudioId.Bullet;
            play.delay = damageDelay;

            item.EnsureComponent<Damage>(CId.Damage).destroy = true;

            // A stone bomb cancels its own destruction and activation and regains BulletShooting,
            // so it can fire again; each firing counts one of its type toward the objectives.
            if(itemHelper.IsStoneBomb(item))
            {
                item.RemoveComponent(CId.Damage);
                item.RemoveComponent(CId.Activated);
                item.AddComponent(CId.BulletShooting);
                objectives.AddType(itemType.id, 1);
            }

            if(item.HasComponent(CId.Companion_Skill_Add))
            {
                passiveSkillDataPerRound_Game.UpdateCompanionFlag();
                item.RemoveComponent(CId.Companion_Skill_Add);
            }
        }

    }
}
