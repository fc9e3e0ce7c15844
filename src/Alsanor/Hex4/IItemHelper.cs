/*
 * Declares board queries keyed by board index or by item type: yes/no checks on the item at an
 * index, on-board counts and index lists for a type, and a visitor over all items of a type. The
 * last three members work on lists of indices instead of single positions.
 */
using System.Collections.Generic;
using Entitas;
using System;

namespace Alsanor.Hex4
{
	public interface IItemHelper
	{
		bool IsBlocked(int index);
		bool IsSwappable(int index);
		bool IsDroppable(int index);
		bool IsDroppable(ItemTypeId id);
		bool IsDestructableBlocker(int index);
		bool HasHitpointsOverHitStopping(int index);
		int AmountOnBoard(ItemTypeId id);
		List<Entity> GetItemsOfCId(int cId);
		List<int> GetIndices(ItemTypeId id);
		/// <summary>
		/// The iterator is called with the board index first and the matching entity second.
		/// </summary>
		void IterateOverAllBoardItems(ItemTypeId id, Action<int, Entity> iterator);
		bool IsBlockingOrGlue(int index);
		bool IsStopDestroying(int index);
		bool IsNoChangeColor(int index);
		bool IsCoverConstrain(int index);
		bool IsEmptyField(int index);
		bool IsStoneBomb(Entity item);

		List<int> FindHittableNeighbors(IList<int> effectedItems);
		void RemoveHitpointsOverHitpoints(List<int> untouchableIndicies);
		List<int> GetStopDestroyingIndex();
	}
}
