/*
 * Estimates a regular match for the AI without changing the board. It hits every matched cell and
 * every neighbour that itemHelper reports. Types and colours of hit items go into
 * AILevelObjectiveTrack's pre-move tally. Unlike AIExcuteBomb, it keeps no record of cells already
 * hit, and it does not fire specials it hits.
 */
using Entitas;
using Alsanor.Hex4;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Hex4AI
{
	public class AIExcuteNormalCombo
	{
		private static AIExcuteNormalCombo _instance = null;

		public AIExcuteNormalCombo()
		{
		}

		public static AIExcuteNormalCombo Instance {
			get {
				if(_instance == null) {
					_instance = new AIExcuteNormalCombo();
				}
				return _instance;
			}
		}   


		[Inject]
		public IItemHelper itemHelper {
			get;
			set;
		}

		[Inject]
		public IBoard board {
			get;
			set;
		}


		public void ExcuteNormalCombo ( IList<int> affectedItems ) 
		{
			foreach(int item in affectedItems) {
				HitAllLayers(item, false);
			}

			// Neighbour cells come from itemHelper rather than from AIExcuteBomb's own search.
			List<int> neighborIndices = itemHelper.FindHittableNeighbors( affectedItems );
			foreach(int item in neighborIndices) {
				HitAllLayers(item, false);
			}

			// Counts every matched cell under ItemTypeId.Boss whatever the cells hold; a four-cell
			// match adds 4.
			AILevelObjectiveTrack.Instance.AddPreItemType(ItemTypeId.Boss, affectedItems.Count);
		}
			

		private void HitAllLayers(int index, bool destroy) {
			IList<Entity> items = CollectHittableItems(index, destroy);

			for (int i = 0; i < items.Count; i++) {
				Entity item = items[i];
				HitItem(item, destroy);	
			}
		}


		/// <summary>
		/// Uses the same stopping rule as AIExcuteBomb: stack walked from the last entry,
		/// HitStopping ends it, and DestroyStopping empties it when destroying.
		/// </summary>
		private IList<Entity> CollectHittableItems(int index, bool destroy) {
			List<Entity> result = new List<Entity>();
			IList<Entity> items = board.GetItemsAt(index);

			for (int i = items.Count - 1; i >= 0; --i)
			{
				Entity item = items[i];
				result.Add(item);

				if (destroy && item.HasComponent(CId.DestroyStopping))
				{
					result.Clear();
					break;
				}
				if (!destroy && item.HasComponent(CId.HitStopping))
				{
					break;
				}
			}
			return result;
		}


		/// <summary>
		/// Only items with hitpoints add to the tally, one for their type and one for their colour.
		/// </summary>
		private void HitItem(Entity item, bool destroy) {
			BoardPosition boardPosition = item.GetComponent<BoardPosition>(CId.BoardPosition);

			if (item.HasComponent (CId.Hitpoints)) {
				if (item.HasComponent (CId.ItemType)) {
					ItemType itemType = item.GetComponent<ItemType> (CId.ItemType);
					AILevelObjectiveTrack.Instance.AddPreItemType (itemType.id, 1);
				}

				if (item.HasComponent (CId.ItemColor)) {
					ItemColor itemColor = item.GetComponent<ItemColor> (CId.ItemColor);
					AILevelObjectiveTrack.Instance.AddPreColor (itemColor.id, 1);
				}	
			}
		}
	}
}
