/*
 * Recolours every board item that shares the tapped item's colour to the companion's current
 * colour. Each changed item is flagged for a view refresh, and the scoring entities in its cell
 * are marked. The code then dispatches the new-colour signal, records the activation and enters
 * the item-handling phase. If the tapped item has no colour, or already has the companion's
 * colour, nothing changes and the companion is not activated.
 */
using System.Collections.Generic;
using strange.extensions.injector.api;
using Entitas;

namespace Alsanor.Hex4
{
    public class ActivateColorChangerCompanion : ActivateCompanion
    {
		[Inject] public IColors colors { get; set; }
		[Inject] public SetNewCompanionColorSignal setNewCompanionColor { get; set; }
		[Inject] public IItemHelper itemHelper{get;set;}

        public ActivateColorChangerCompanion()
        {
        }

        public override void Execute()
        {
            skillType = CompanionTypeId.ColorChanger;
            Entity targetItem = board.GetItemAt(LayerId.Items, activatedIndex);

            if (targetItem != null && targetItem.HasComponent(CId.ItemColor))
            {
                var targetColor = targetItem.GetComponent<ItemColor>(CId.ItemColor);
                var oldColor = targetColor.id;

                // Example: the tapped item is red and the companion is blue. Each red item outside
                // stop-destroying or no-change-colour cells turns blue, and then the tapped item
                // itself is set blue.
                if (targetColor.id != companion.currentColor)
                {
                    for (int i = 0; i < board.allIndices.Count; i++)
                    {
						if (itemHelper.IsStopDestroying( i) || itemHelper.IsNoChangeColor(i)) {
							continue;
						}
						Entity entity = board.GetItemAt(LayerId.Items, i);
						ItemColor itemColor = entity.GetComponent<ItemColor>(CId.ItemColor);
						if(itemColor != null && itemColor.id == oldColor)
						{
						    itemColor.id = companion.currentColor;
						    entity.EnsureComponent(CId.UpdateViewColor);
							AddScoreSkillAdd(entity);
						}
                    }

                    // The tapped item is set explicitly, so it changes even when the loop skipped
                    // its cell.
                    targetItem.GetComponent<ItemColor>(CId.ItemColor).id = companion.currentColor;
                    targetItem.EnsureComponent(CId.UpdateViewColor);
					AddScoreSkillAdd (targetItem);
                    setNewCompanionColor.Dispatch();

                    ActivatedCompanion();
                    EnterHandleItemsPhase();
                }
            }
        }
		/// <summary>
		/// Adds Companion_Skill_Add to every entity in the item's cell, on any layer, that carries
		/// LayerScoring or ScoringValue. Items without a BoardPosition are left alone.
		/// </summary>
		private void AddScoreSkillAdd(Entity targetItem)
		{
			var bp = targetItem.GetComponent<BoardPosition>(CId.BoardPosition);
			if(bp != null)
			{
				var items = board.GetItemsAt(bp.index) as List<Entity>;
				for (int i = 0; i < items.Count; i++) {
					Entity entity = items[i];
					if (entity.HasComponent (CId.LayerScoring) || entity.HasComponent(CId.ScoringValue)) {
						entity.EnsureComponent(CId.Companion_Skill_Add);
					}
				}
			}
		}
    }
}
