/*
 * Refills one goal drop item when dropping.shouldSpawn is set. The enter fields are read from
 * itemHelper. A drop type is needed if the level has a goal for it, the goal plus the round's
 * extra is above the collected count, and none is on the board. A random free item on a random
 * enter field is then re-initialised in place as one of the needed types, at random. The flag is
 * cleared only when that happens, so a run that finds no needed type or no item leaves it set for
 * a later run.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;
using Alsanor.Utils;
using Entitas;

namespace Alsanor.Hex4
{
	public class RefillDropItems : Command
	{
		[Inject] public IDropping dropping { get; set; }
		[Inject] public IBoard board { get; set; }
		[Inject] public ILevel level { get; set; }
		[Inject] public IRound round { get; set; }
		[Inject] public IObjectives objectives { get; set; }
		[Inject] public IItemFactory itemFactor { get; set; }
		[Inject] public IItemHelper itemHelper { get; set; }

		private IList<int> _enterFields;
		private static ItemTypeId[] _dropItemTypes = new [] { ItemTypeId.Drop1, ItemTypeId.Drop2, ItemTypeId.Drop3 };

		public RefillDropItems ()
		{
		}

		public override void Execute ()
		{
			if (!dropping.shouldSpawn) return;

			// Empties the list left from the previous run before the new indices replace it.
			if (_enterFields != null)
				_enterFields.Clear ();
			_enterFields = itemHelper.GetIndices (ItemTypeId.EnterField);

			if (_enterFields.Count == 0)
				return;

			IList<ItemTypeId> itemTypeIds = new List<ItemTypeId> ();
		
			for (int i = 0; i < _dropItemTypes.Length; i++) {
				ItemTypeId itemTypeId = _dropItemTypes [i];
				// A type is picked only while its goal plus the round's extra is above the
				// collected count and no copy is on the board.
				if (level.typeWinningConditions.ContainsKey (itemTypeId) && level.typeWinningConditions [itemTypeId] + round.GetExtraWinningCondition (itemTypeId) > objectives.GetTypeCount (itemTypeId) && itemHelper.AmountOnBoard (itemTypeId) == 0) {
					itemTypeIds.Add (itemTypeId);
				}
			}
		
			if (itemTypeIds.Count > 0) {
				Entity itemToReplace = GetItemToReplace ();
				if (itemToReplace != null) {
					ItemTypeId itemTypeId = itemTypeIds.Random ();
					BoardPosition boardPosition = itemToReplace.GetComponent<BoardPosition> (CId.BoardPosition);
					// Moving is read before InitDroppingItem and added back after it, so the
					// entity keeps the movement it had.
					Moving moving = itemToReplace.GetComponent<Moving> (CId.Moving);
					itemFactor.InitDroppingItem (itemToReplace, boardPosition.index, itemTypeId);
					itemToReplace.AddComponent (CId.Moving, moving);
					ItemEvents itemEvents = itemToReplace.EnsureComponent<ItemEvents> (CId.ItemEvents);
					// The Spawning event is queued on the entity's ItemEvents, which is created if
					// it is missing.
					itemEvents.events.Add (new ItemEvents.Event () { id = ItemEventId.Spawning });
					dropping.shouldSpawn = false;
				} else {
					Log.Info ("Could not find item to be replace with droppable");
				}
			}
		}
	
		/// <summary>
		/// Candidates must be on an enter field, not blocked, not already droppable, and carry
		/// BoardPosition. It returns null when none qualify.
		/// </summary>
		private Entity GetItemToReplace ()
		{
			Entity itemToReplace = null;
			List<Entity> itemsOnBoard = new List<Entity> ();
			for (int i = 0, len = _enterFields.Count; i < len; i++) {
				int index = _enterFields [i];
				if (!itemHelper.IsBlocked (index) && !itemHelper.IsDroppable (index)) {
					Entity entity = board.GetItemAt (LayerId.Items, index);
					if (entity.HasComponent (CId.BoardPosition)) {
						itemsOnBoard.Add (entity);
					}
				}
			}
		
			if (itemsOnBoard.Count > 0) {
				itemToReplace = itemsOnBoard.Random ();
			}
		
			return itemToReplace;
		}
	}
}
