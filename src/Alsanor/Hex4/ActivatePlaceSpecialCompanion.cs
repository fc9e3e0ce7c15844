/*
 * Turns the activated cell's item into a special item, then marks the companion used and moves to
 * the item-handling phase. The cell must hold a colored, non-climbing item, and no entity there
 * may block swaps. Subclasses choose the special through InitSpecial, which by default makes a
 * Color1 gem.
 */
using System.Collections.Generic;
using Entitas;
using DG.Tweening;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class ActivatePlaceSpecialCompanion :ActivateCompanion
	{
		[Inject]
		public IItemFactory itemFactory { get; set; }

		[Inject]
		public RemoveAndScoreItemHelper removeAndScoreItem { get; set; }

		public override void Execute ()
		{
			if (CanPlaceSpecial (activatedIndex)) 
			{
				AddSpecial (activatedIndex);

				ActivatedCompanion ();

				EnterHandleItemsPhase ();
			}
		}
		
		private bool CanPlaceSpecial (int index)
		{
			IList<Entity> items = board.GetItemsAt (index);
			bool blocking = false, canPlace = false;
			
			foreach (Entity item in items) 
			{
				blocking |= item.HasComponent (CId.SwapBlocking);
				canPlace |= item.HasComponent (CId.ItemColor) && !item.HasComponent(CId.Climbing);
			}
			
			return !blocking && canPlace;
		}
		
		protected virtual void AddSpecial (int index)
		{
			Entity entity = board.GetItemAt (LayerId.Items, index);
			// The item is scored and its view removed without spawning a replacement. The entity
			// then at the index is reinitialized and stored back on the items layer.
			removeAndScoreItem.Execute (entity, new RemoveAndScoreItemHelper.Options() {removeView = true, spawnItem = false });

			Entity newEntity = board.GetItemAt (LayerId.Items, index);
			InitSpecial(newEntity, index);
			board.SetItemAt (LayerId.Items, newEntity, index);
		}
		
		protected virtual void InitSpecial (Entity item, int index)
		{
			itemFactory.InitNormalGem (item, index, ColorId.Color1);
		}
	}
}
