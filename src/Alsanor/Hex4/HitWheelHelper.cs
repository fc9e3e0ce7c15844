/*
 * Applies a color hit to wheel items next to a match. Each neighbor index is checked for a wheel
 * that no cover constraint blocks and that still needs the hit color. For such a wheel, that color
 * is activated. An unfinished wheel gets a delayed ActivateColor event, and every combo item gets
 * a Merge event aimed at the wheel's screen position. A finished wheel instead sets off a
 * board-wide clear and is scored and dissolved. Events are queued on each entity's ItemEvents
 * component through AddItemEven rather than applied on the spot.
 */
using System.Collections.Generic;
using Entitas;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class HitWheelHelper
    {
        const float DELAY = 0.8f;

        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public RemoveAndScoreItemHelper removeAndScoreItem { get; set; }

        [Inject]
        public DissolveItemHelper dissolveItem { get; set; }

        [Inject]
        public HitCollateralHelper hitCollateral { get; set; }

        [Inject]
        public HitBossHelper hitBoss { get; set; }

        [Inject]
        public IItemHelper itemHelper { get; set; }

        public void Execute(HitWheelData hitWheelData, float delayTime)
        {
            foreach (var i in hitWheelData.neighborIndices)
            {
                var neighbour = board.GetItemAt(LayerId.Items, i);
                // Each neighbor index is expected to hold an entity on the Items layer, since it
                // is read without a null check.
                if (neighbour.HasComponent(CId.Wheel)
                    && itemHelper.IsCoverConstrain(i) == false) {
                        var wheel = neighbour.GetComponent<Wheel>(CId.Wheel);
                        if (wheel.IsNeededColor(hitWheelData.hitColor)) {
                            ColorId activatedColor = wheel.ActivateColor(hitWheelData.hitColor);
                            if (wheel.IsComplete)
                            {
                                OnWheelFinished(neighbour);
                            }
                            else
                            {
                                var e = AddItemEven(neighbour, ItemEventId.ActivateColor, DELAY);
                                e.options["color"] = activatedColor;
                                TriggerMergeEffect(neighbour, hitWheelData);
                            }
                        }
                    }
            }
        }

        /// <summary>
        /// Every combo item gets its own undelayed Merge event, all pointing at the same wheel
        /// screen position.
        /// </summary>
        void TriggerMergeEffect(Entity wheel, HitWheelData hitWheelData)
        {
            var wheelIndex = wheel.GetComponent<BoardPosition>(CId.BoardPosition).index;
            var targetPosition = board.GetScreenPos(wheelIndex);
            foreach (var combo in hitWheelData.comboIndices)
            {
                var item = board.GetItemAt(LayerId.Items, combo);
                var e = AddItemEven(item, ItemEventId.Merge);
                e.options["targetPosition"] = targetPosition;
            }
        }

        /// <summary>
        /// A finished wheel hits collateral on every board index and counts the cells whose Items
        /// entity has an ItemColor, then passes that count to the boss hit. The wheel then gets a
        /// delayed Triggered event, counts as one objective and is marked for charge and scoring.
        /// It is removed without removing its view or spawning a replacement, and finally
        /// dissolved.
        /// </summary>
        void OnWheelFinished(Entity item)
        {
            int coverCount = 0;
            foreach(var neighourIndex in board.allIndices)
            {
                //清除cover和stone
                hitCollateral.Execute(neighourIndex, false);
                var neighbouItem= board.GetItemAt(LayerId.Items, neighourIndex);
                if (neighbouItem.HasComponent(CId.ItemColor))
                {
                    coverCount++;
                }

            }
            //飞轮能攻击到碉堡
            hitBoss.Execute(board.allIndices, coverCount, true);

            var e = AddItemEven(item, ItemEventId.Triggered, DELAY);
            var score = item.EnsureComponent<RegisterObjective>(CId.RegisterObjective);
            score.amount = 1;
            item.EnsureComponent(CId.Charge);
            item.EnsureComponent<ToBeScored>(CId.ToBeScored);
            removeAndScoreItem.Execute(item, new RemoveAndScoreItemHelper.Options{ removeView=false, spawnItem=false});
            dissolveItem.Execute(item);
        }

        /// <summary>
        /// Reuses the item's ItemEvents component if there is one, appends the new event, and
        /// returns it so callers can fill in options.
        /// </summary>
        ItemEvents.Event AddItemEven(Entity item, ItemEventId id, float delay=0f)
        {
            var events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            var ev = new ItemEvents.Event
            {
                id = id
            };
            ev.delay = delay;
            events.events.Add(ev);
            return ev;
        }
    }

    /// <summary>
    /// Input for Execute: the cells around the match, the cells of the match itself and the matched
    /// color.
    /// </summary>
    public class HitWheelData
    {
        public IList<int> neighborIndices { get; set; }
        public IList<int> comboIndices { get; set; }
        public ColorId hitColor { get; set; }
    }
}
