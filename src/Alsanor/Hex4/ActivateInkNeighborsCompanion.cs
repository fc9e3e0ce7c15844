/*
 * Inks the tapped item's neighbours with its colour. Each neighbouring item whose colour differs
 * takes the tapped item's colour and is flagged for a view refresh. The activation is then
 * recorded and item handling begins. Nothing happens when the tapped item has no colour.
 */
using Entitas;
using strange.extensions.injector.api;

namespace Alsanor.Hex4
{
    public class ActivateInkNeighborsCompanion: ActivateCompanion
    {
		[Inject] public IEntityCache entityCache{get;set;}
		[Inject] public InitItemSignal initItem{get;set;}
		[Inject] public ISettings settings{get;set;}
		[Inject] public HitItemSignal hitItem { get; set; }

		public override void Execute()
        {
			if (!CanInkNeighbors(activatedIndex)) {
				return;
			}

			Entity targetItem = board.GetItemAt(LayerId.Items, activatedIndex);
			var targetColor = targetItem.GetComponent<ItemColor> (CId.ItemColor).id;
			var neighborIndices = board.GetNeighborIndices(activatedIndex);

			for (int i = 0; i < neighborIndices.Count; i++) {
				var currentItem = board.GetItemAt(LayerId.Items, neighborIndices[i]);
				var currentColor = currentItem.GetComponent<ItemColor> (CId.ItemColor);

				// Uncoloured neighbours and neighbours that already match are skipped.
				if (currentColor != null && currentColor.id != targetColor) {
					currentColor.id = targetColor;
					currentItem.EnsureComponent (CId.UpdateViewColor);
				}
			}
			ActivatedCompanion ();
			EnterHandleItemsPhase();
        }

		bool CanInkNeighbors(int index){
			var item = board.GetItemAt (LayerId.Items, index);
			return item.HasComponent (CId.ItemColor);
		}

    }
}
