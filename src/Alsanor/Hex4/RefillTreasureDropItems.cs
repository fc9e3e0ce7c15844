/*
 * Spawns one treasure box drop when dropping.shouldSpawnTreasure is set. It only does so if the
 * board has treasure enter fields and holds no TreasureBoxDrop1, 2 or 3. A random unblocked item
 * on one of those fields is re-initialised in place as the box chosen for the current level. The
 * entity keeps its Moving component and gets a Spawning event. The flag is cleared only after a
 * successful replacement, so if no item qualifies it stays set and a later run tries again.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;
using Alsanor.Utils;
using Entitas;

namespace Alsanor.Hex4
{
	public class RefillTreasureDropItems : Command
	{
		[Inject] public IDropping dropping { get; set; }
		[Inject] public IBoard board { get; set; }
		[Inject] public ILevel level { get; set; }
		[Inject] public IRound round { get; set; }
		[Inject] public IObjectives objectives { get; set; }
		[Inject] public IItemFactory itemFactor { get; set; }
		[Inject] public IItemHelper itemHelper { get; set; }
		[Inject] public ILevelList levelList { get; set; }
		[Inject] public ISettings settings {get; set;}
		[Inject] public ITreasureSpawnList treasureSpawnList { get; set; }

		private IList<int> _enterFields;
	
		public RefillTreasureDropItems ()
		{
		}
	
		public override void Execute ()
		{
			if (!dropping.shouldSpawnTreasure) return;
		
			if (_enterFields != null)
				_enterFields.Clear ();
			_enterFields = itemHelper.GetIndices (ItemTypeId.TreasureEnterField);

			if (_enterFields.Count == 0)
				return;
		
			// Only one treasure box drop can be on the board at a time, so any of the three types
			// already present stops the refill.
			if (itemHelper.AmountOnBoard (ItemTypeId.TreasureBoxDrop1) > 0 || itemHelper.AmountOnBoard (ItemTypeId.TreasureBoxDrop2) > 0 || itemHelper.AmountOnBoard (ItemTypeId.TreasureBoxDrop3) > 0)
				return;

			Entity itemToReplace = GetItemToReplace ();
			if (itemToReplace != null) {
				// The spawn list is asked with the next level's index. The box ID is built from
				// the current level index, and the box index also picks the item type from
				// treasureItemTypeID.
				int treasureBoxIndex = treasureSpawnList.GetBoxIndex (levelList.currentLevelIndex + 1);
				int treasureBoxId = TreasureBoxConstants.GetBoxID (levelList.currentLevelIndex, treasureBoxIndex);
				ItemTypeId itemtypeID = TreasureBoxConstants.treasureItemTypeID [treasureBoxIndex];
				BoardPosition boardPosition = itemToReplace.GetComponent<BoardPosition> (CId.BoardPosition);
				Moving moving = itemToReplace.GetComponent<Moving> (CId.Moving);
				Entity entity = board.GetItemAt(LayerId.Fields, boardPosition.index);
				TreasureBox treasureBox = entity.GetComponent<TreasureBox> (CId.TreasrureBoxID);
				itemFactor.InitTreasureBoxDroppingItem (itemToReplace, boardPosition.index, treasureBoxId, itemtypeID);
			
				// Moving was read before InitTreasureBoxDroppingItem and is added back afterwards,
				// so the replaced item keeps its movement.
				itemToReplace.AddComponent (CId.Moving, moving);
				ItemEvents itemEvents = itemToReplace.EnsureComponent<ItemEvents> (CId.ItemEvents);
				itemEvents.events.Add (new ItemEvents.Event () { id = ItemEventId.Spawning });
				dropping.shouldSpawnTreasure = false;
			}
		}
	
		/// <summary>
		/// Only blocked fields are skipped here. Items that are already droppable can be chosen,
		/// unlike in the plain drop refill. It returns null when no unblocked enter field holds an
		/// item with BoardPosition.
		/// </summary>
		private Entity GetItemToReplace ()
		{
			Entity itemToReplace = null;
			List<Entity> itemsOnBoard = new List<Entity> ();
			for (int i = 0, len = _enterFields.Count; i < len; i++) {
				int index = _enterFields [i];
				if (!itemHelper.IsBlocked (index)) {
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
