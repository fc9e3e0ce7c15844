/*
 * Makes a snake eat the tapped cell and then wander at random through neighbouring eatable cells
 * for up to snakeMaxSteps steps. Each step picks, through SeededRandom, one eatable neighbour
 * without DestroyStopping, records a timed move step and eats that cell. The walk ends early when
 * no neighbour qualifies. The recorded path goes to one new snake entity, after which the boost is
 * registered and the handle-items phase is entered.
 */
using System.Collections.Generic;
using Entitas;
using UnityEngine;
using Alsanor.Utils;

namespace Alsanor.Hex4 {
    public class BoostActivateSnakeCompanion : BoostActivateCompanion {
        public BoostActivateSnakeCompanion ()
        {
        }

        [Inject]
        public IEntityCache entityCache { get; set; }

        [Inject]
        public InitItemSignal initItem { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public HitItemSignal hitItem { get; set; }

       
        public override void Execute ()
        {
            // Only the Eatable flag is checked on the tapped cell.
            if (!board.GetItemAt (LayerId.Items, activatedIndex).HasComponent (CId.Eatable)) {
                return;
            }

            int index = activatedIndex;
            List<MoveStep> path = new List<MoveStep>();
            int maxSteps = settings.snakeMaxSteps;

            // Eating removes Eatable, so the walk can never step back onto a cell it has already
            // eaten, the start cell included.
            EatItem (index, 0f);

            path.Add(new MoveStep() { targetPosition = board.GetScreenPos(index), targetTime = 0f, direction = BoardNeighbors.NONE });

            for (int i = 0; i < maxSteps; i++)
            {
                // remove not eatables from the list
                List<int> indices = new List<int>(board.GetNeighborIndices(index));
                // Iterates backwards so that RemoveAt does not shift entries still to be checked.
                // The list is a new copy, so the board's neighbour list is left untouched.
                for (int j = indices.Count - 1; j >= 0; j--)
                {
                    Entity nextItem = board.GetItemAt (LayerId.Items, indices[j]);
                    if (!nextItem.HasComponent (CId.Eatable) || nextItem.HasComponent(CId.DestroyStopping)) {
                        indices.RemoveAt(j);
                    }
                }

                // A boxed-in snake stops early: with snakeMaxSteps at 10 and no candidates after 3
                // moves, the path holds 4 entries, the start plus 3 moves.
                if (indices.Count == 0)
                {
                    break;
                }

                // One of the remaining candidates is chosen through SeededRandom.
                int pickedIndex = SeededRandom.NextInt(indices.Count);
                int nextIndex = indices[pickedIndex];
                Vector2 progress = board.GetScreenPos(nextIndex);
                // Step i arrives at (i + 1) times snakeStepDelay, so with a delay of 0.2 the first
                // move lands at 0.2 and the fourth at 0.8.
                float targetTime = (i + 1) * settings.snakeStepDelay;
                int direction = board.GetDirection(index, nextIndex);
                path.Add(new MoveStep() { targetPosition = progress, targetTime = targetTime, direction = direction });

                index = nextIndex;
                EatItem(index, targetTime);
            }

            CreateSnakeItem (activatedIndex, path);
            ActivatedCompanion ();
            EnterHandleItemsPhase ();
        }

        /// <summary>
        /// Creates a recyclable item, initialised through initItem with "n" at the tapped cell, and
        /// queues an Activated event that carries the path under the "path" key.
        /// </summary>
        private void CreateSnakeItem (int index, List<MoveStep> path)
        {
            Entity snakeItem = entityCache.CreateEntity();
            initItem.Dispatch(snakeItem, "n", index, new InitItemOptionsVO { initFromLevelData = false });
            snakeItem.AddComponent(CId.Recycle);

            ItemEvents eventComponent = snakeItem.EnsureComponent<ItemEvents>(CId.ItemEvents);

            ItemEvents.Event itemEvent = new ItemEvents.Event { id = ItemEventId.Activated };
            itemEvent.options["path"] = path;
            eventComponent.events.Add(itemEvent);
        }

        /// <summary>
        /// Marks the cell as eaten and sets the base event delay of every entity on it to the
        /// snake's arrival time. It then either triggers a CollateralDelay item or hits the cell's
        /// layers.
        /// </summary>
        private void EatItem (int boardIndex, float targetTime)
        {
            Entity field = board.GetItemAt(LayerId.Items, boardIndex);
            field.RemoveComponent(CId.Eatable);
            IList<Entity> itemsAt = board.GetItemsAt(boardIndex);
            foreach (Entity item in itemsAt) {
                Delay delay = item.EnsureComponent<Delay>(CId.ItemEventsBaseDelay);
                delay.delay = targetTime;
            }
            // A CollateralDelay item gets a Triggered event, added after its base delay was set
            // above, plus the Triggered flag, and AutoMerging is prevented.
            if (field.HasComponent (CId.CollateralDelay)) {
                ItemEvents eventComponent = field.EnsureComponent<ItemEvents>(CId.ItemEvents);
                ItemEvents.Event itemEvent = new ItemEvents.Event { id = ItemEventId.Triggered };
                itemEvent.AddBaseDelay(field);
                eventComponent.events.Add (itemEvent);
                
                field.EnsureComponent (CId.Triggered);
                field.PreventComponent (CId.AutoMerging);        
            } else {
                Entity cage = board.GetItemAt(LayerId.Covers, boardIndex);
                HitLayer (LayerId.Covers, boardIndex, targetTime, true);
                HitLayer (LayerId.Items, boardIndex, targetTime, true);
                // The field layer is hit, without destroy, only when neither the item nor the
                // cover carries HitStopping.
                if (!field.HasComponent (CId.HitStopping) && !cage.HasComponent (CId.HitStopping)) {
                    HitLayer (LayerId.Fields, boardIndex, targetTime, false);
                }
            }
        }

        /// <summary>
        /// Dispatches a hit on the entity at that layer and index, passing the destroy flag
        /// through.
        /// </summary>
        private void HitLayer (LayerId layer, int boardIndex, float targetTime, bool destroy)
        {
            Entity entity = board.GetItemAt(layer, boardIndex);
            hitItem.Dispatch(entity, destroy);
        }
    }
}
