/*
 * Activates the colour-collect companion when the tapped cell holds a coloured item. Every item of
 * that colour, the tapped one included, is hit on all layers, and a lightning effect is sent from
 * the tapped item to those cells. Their neighbours are then hit together, and the activation is
 * recorded before the item-handling phase begins. A tapped cell without colour leaves everything
 * untouched.
 */
using System.Collections.Generic;
using strange.extensions.injector.api;
using Entitas;

namespace Alsanor.Hex4
{
    public class ActivateColorCollectCompanion : ActivateCompanion
    {
        [Inject] public HitAllLayersHelper hitAllLayers { get; set; }

        [Inject] public HitNeighborsHelper hitNeighbors { get; set; }

        [Inject] public ShowLightningBoltEffectSignal showLightningBoltEffectSignal { get; set; }

        public override void Execute()
        {
            if (HasColor(activatedIndex))
            {
                skillType = CompanionTypeId.ColorCollect;

                Entity targetItem = board.GetItemAt(LayerId.Items, activatedIndex);
                var targetColor = targetItem.GetComponent<ItemColor>(CId.ItemColor).id;
                var affectedIndices = new List<int>();

                for (int i = 0; i < board.count; i++)
                {
                    Entity item = board.GetItemAt(LayerId.Items, i);
                    if (item.HasComponent(CId.ItemColor))
                    {
                        ItemColor itemColor = item.GetComponent<ItemColor>(CId.ItemColor);

                        if (targetColor == itemColor.id)
                        {
                            hitAllLayers.Execute(i, false, 0.0f);
                            affectedIndices.Add(i);
                        }
                    }
                }

                showLightningBoltEffectSignal.Dispatch(ItemEventId.ElectricBolt, targetItem, affectedIndices,
                    targetColor);
                // Neighbours are hit once for the whole collected list, after every matching cell
                // has been hit itself.
                hitNeighbors.Execute(affectedIndices, false, 0.0f);

                ActivatedCompanion();
                EnterHandleItemsPhase();
            }
        }
    }
}
