/*
 * Estimates what special items would hit, for the AI, without changing the board.
 * ExcuteBombRecursively picks one pattern from the entity's components: a line both ways, a line
 * with two parallel lines, a radius blast, every cell of one colour, or three lines through the
 * cell. Each hit cell's items are counted into AILevelObjectiveTrack's pre-move tally. Two lists
 * shared across calls keep repeats out. _removeBombIndex stops a special from firing twice when
 * hits chain back into ExcuteBombRecursively. _removeAllIndex stops a cell from being counted
 * twice. ResetBombIndex must run before each simulated swap, or cells from the previous candidate
 * stay excluded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Entitas;
using Alsanor.Hex4;
using System.Collections;

namespace Hex4AI
{
	public class AIExcuteBomb
	{
		private static AIExcuteBomb _instance = null;

		/// <summary>
		/// Cells already hit during the current simulated swap; HitAllLayers skips them.
		/// </summary>
		private List<int> _removeAllIndex = new List<int>();
		/// <summary>
		/// Cells whose special has already fired during the current simulated swap; this ends chain
		/// reactions that loop back.
		/// </summary>
		private List<int> _removeBombIndex = new List<int>();

		public AIExcuteBomb()
		{
		}

		public static AIExcuteBomb Instance {
			get {
				if(_instance == null) {
					_instance = new AIExcuteBomb();
				}
				return _instance;
			}
		}   


		[Inject]
		public IBoard board {
			get;
			set;
		}

		[Inject]
		public ILevelList levelList {
			get;
			set;
		}

		[Inject]
		public IItemHelper _itemHelper {
			get;
			set;
		}

	
		public void ResetBombIndex() {
			_removeAllIndex.Clear ();
			_removeBombIndex.Clear ();
		}


		/// <summary>
		/// The cell is recorded before firing, so a chain that reaches this special again returns
		/// at once. Components are checked in a fixed order and the first match decides. direction
		/// is used only by the two bullet types, and colorId only by the rainbow.
		/// </summary>
		public void ExcuteBombRecursively (Entity bombEntity, int direction, ColorId colorId) {
			int bombItemIndex =	bombEntity.GetComponent<BoardPosition> (CId.BoardPosition).index;
			if (_removeBombIndex.Contains (bombItemIndex)) {
				return;
			}
			_removeBombIndex.Add (bombItemIndex);

			if (bombEntity.HasComponent (CId.BulletShooting)) {
				ExcuteBullet (bombEntity, direction, levelList.level);

			} else if (bombEntity.HasComponent (CId.BombShooting)) {
				ExcuteBulletBomb (bombEntity, levelList.level, direction);

			} else if (bombEntity.HasComponent (CId.Exploding)) {				
				ExcuteBomb (bombEntity, levelList.level);

			} else if (bombEntity.HasComponent (CId.ColorSolving)) {				
				ExcuteRainbow (bombEntity, colorId, levelList.level);

			} else if (bombEntity.HasComponent (CId.StarShooting)) {
				ExcuteStarBullet (bombEntity, levelList.level);

			} else {
				UnityEngine.Debug.LogError ("bomb type error " + bombEntity.GetComponent<ItemType> (CId.ItemType).id);
			}

		}


		public int GetDropableObjectiveCount()
		{
			return 0;
		}



		#region Bomb Items

		/// <summary>
		/// Only blockers in the first group of neighbours (i == 0) cast shade. The shade covers the
		/// cell straight behind the blocker and the cells on either side of that line. A cell is
		/// hit unless an earlier blocker has already put it into the shade set.
		/// </summary>
		private void ExcuteBomb(Entity bombItem, ILevel level) {
			Exploding radius = bombItem.GetComponent<Exploding> (CId.Exploding);
			int index = bombItem.GetComponent<BoardPosition> (CId.BoardPosition).index;
			IList<IList<int>> neighborIndices = board.GetNeighborIndicesInRadius(index, radius.radius );
			HashSet<int> indexOfBeingHiden = new HashSet<int>();
			for (int i = 0; i < neighborIndices.Count; i++) {
				IList<int> indices = neighborIndices[i];
				for (int j = 0; j < indices.Count; j++) {
					int neighborIndex = indices[j];
					Entity neighborItem = board.GetItemAt(LayerId.Items, neighborIndex);
					if (neighborItem.HasComponent (CId.BlockShootingAndExplosions) && i == 0) {
						int bulletDirection = board.GetDirection (index, neighborIndex);
						// Adding COUNT keeps the modulo non-negative. For example, direction 0 shades
						// directions 0, 5 and 1.
						int oppsiteDirection1 = (bulletDirection - 1 + BoardNeighbors.COUNT) % BoardNeighbors.COUNT;
						int oppsiteDirection2 = (bulletDirection + 1) % BoardNeighbors.COUNT;
						indexOfBeingHiden.Add (board.GetNeighborIndex(neighborIndex, bulletDirection));
						indexOfBeingHiden.Add (board.GetNeighborIndex(neighborIndex, oppsiteDirection1));
						indexOfBeingHiden.Add (board.GetNeighborIndex(neighborIndex, oppsiteDirection2));
					}

					if ( !indexOfBeingHiden.Contains(neighborIndex)) {						
						HitAllLayers(neighborIndex, false);
					}

				}
			}		
		}


		/// <summary>
		/// Collects the whole line through start, forwards and backwards. Only the forward pass may
		/// let the start item block collection; the backward pass never does.
		/// </summary>
		private void CollectBulletIndices(int start, int direction, Dictionary<int, int> indices, bool startItemCanBlockForwardCollection = false) {

			board.CollectInDirection(start, direction, indices, startItemCanBlockForwardCollection);
			int oppositeDirection = BoardNeighbors.OPPOSITE_OF(direction);
			board.CollectInDirection(start, oppositeDirection, indices, false);
		}


		private void ExcuteBullet(Entity bombItem, int direction, ILevel level) {
			Dictionary<int, int> bulletIndices = new Dictionary<int, int>();
			int index = bombItem.GetComponent<BoardPosition> (CId.BoardPosition).index;

			CollectBulletIndices(index, direction, bulletIndices);

			List<int> positionKeys = new List<int>(bulletIndices.Keys);
			for (int i = 0; i < positionKeys.Count; i++) {
				int neighborIndex = positionKeys[i];
				HitAllLayers(neighborIndex, false);
			}
		}

		/// <summary>
		/// Finds the first listed cell that has a neighbour in direction plus offset. From that
		/// neighbour it collects a full line parallel to direction. With direction 0 and offset -1,
		/// the wrap shown above gives neighbour direction 5. Returns an empty map if no listed cell
		/// has such a neighbour.
		/// </summary>
		private Dictionary<int, int> CollectNeighborLineIndices(int direction, int offset, IList<int> indices) {
			Dictionary<int, int> bulletIndices = new Dictionary<int, int>();
			int startIndex = -1;
			for (int i = 0; startIndex < 0 && i < indices.Count; ++i)
			{			
				int neighborsDirection = (direction + offset + BoardNeighbors.COUNT) % BoardNeighbors.COUNT;
				startIndex = board.GetNeighborIndex(indices[i], neighborsDirection);
			}
			if (startIndex >= 0)
			{
				CollectBulletIndices(startIndex, direction, bulletIndices, true);
			}
			return bulletIndices;
		}


		/// <summary>
		/// Hits the centre line and one parallel line on each side. Cells repeated across the three
		/// lists are counted once because HitAllLayers skips cells already hit.
		/// </summary>
		private void ExcuteBulletBomb(Entity bombItem, ILevel level, int direction) {
			int index = bombItem.GetComponent<BoardPosition> (CId.BoardPosition).index;
			Dictionary<int, int> bulletIndices = new Dictionary<int, int>();

			CollectBulletIndices(index, direction, bulletIndices);

			List<int> positionKeys = new List<int>(bulletIndices.Keys);
			Dictionary<int, int> middleLeftIndices = CollectNeighborLineIndices(direction, -1, positionKeys);
			Dictionary<int, int> middleRightIndices = CollectNeighborLineIndices(direction, 1, positionKeys);
			List<int> leftItems = new List<int>(middleLeftIndices.Keys);
			List<int> rightItems = new List<int>(middleRightIndices.Keys);
			positionKeys.AddRange (leftItems);
			positionKeys.AddRange (rightItems);

			for (int i = 0; i < positionKeys.Count; i++) {
				int neighborIndex = positionKeys [i];
				HitAllLayers(neighborIndex, false);
			}

		}



		private void HitAllLayers(int index, bool destroy) {
			if (_removeAllIndex.Contains (index)) {
				return;
			}
			_removeAllIndex.Add (index);
			
			IList<Entity> items = CollectHittableItems(index, destroy);

			for (int i = 0; i < items.Count; i++) {
				Entity item = items[i];
				HitItem(item, destroy);	
			}
		}


		/// <summary>
		/// Walks the cell's stack from the last entry to the first, adding each item. Without
		/// destroy it stops after the first HitStopping item, so the entries before it are not hit.
		/// With destroy, a DestroyStopping item empties the whole result.
		/// </summary>
		private IList<Entity> CollectHittableItems(int index, bool destroy) {
			List<Entity> result = new List<Entity>();
			IList<Entity> items = board.GetItemsAt(index);
			int soundID = -1;
			for (int i = items.Count - 1; i >= 0; --i)
			{
				Entity item = items[i];
				result.Add(item);
				PlaySound playSound = item.GetComponent<PlaySound>(CId.PlaySoundAtLayerHit);
				if (playSound != null)
				{
					soundID = (int)playSound.audioId;
				}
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
		/// A special that activates once on hit and is not yet activated fires as a chain, with
		/// direction 0 and a random colour. Any other item with hitpoints adds one to the tally for
		/// its type and one for its colour.
		/// </summary>
		private void HitItem(Entity item, bool destroy) {
			BoardPosition boardPosition = item.GetComponent<BoardPosition>(CId.BoardPosition);

			if (item.HasComponent (CId.ActivateOnceOnHit)
			   && item.HasComponent (CId.ToActivateOnceOnHit) && !item.HasComponent (CId.Activated)) {
				ExcuteBombRecursively (item, 0, ColorId.Random);

			} else if (item.HasComponent (CId.Hitpoints)) {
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

		#endregion



		#region Rainbow

		/// <summary>
		/// True only when the cell is not cover-constrained and the first coloured item in stack
		/// order has targetColorID, with no SwapBlocking item before it. An empty cell yields
		/// ColorId.None, which matches only a None target.
		/// </summary>
		private bool CheckItemsAt(int index, ColorId targetColorID) {
			bool result = false;
			if (_itemHelper.IsCoverConstrain (index)) {
				return result;
			}
			IList<Entity> items = board.GetItemsAt (index);
			ColorId originItemColor = ColorId.None;
			foreach (var item in items) {
				if (item.HasComponent (CId.SwapBlocking)) {
					return result;
				}
				if (item.HasComponent (CId.ItemColor)) {
					originItemColor = item.GetComponent<ItemColor> (CId.ItemColor).id;
					break;
				}
			}

			if (originItemColor == targetColorID) {
				result = true;
			}

			return result;
		}


		/// <summary>
		/// Starts as true and walks from the last entry to the first, so the item nearest the start
		/// of the list that is SwapBlocking or NeighborHitting decides. If one item has both
		/// components, the result is true.
		/// </summary>
		private bool IsHittingNeighbors(int index) {
			IList<Entity> items = board.GetItemsAt(index);
			bool hit = true;
			for (int i = items.Count - 1; i >= 0; --i) {
				Entity item = items[i];
				if (item.HasComponent(CId.SwapBlocking)) {
					hit = false;
				}
				if (item.HasComponent(CId.NeighborHitting)) {
					hit = true;
				}
			}
			return hit;
		}


		/// <summary>
		/// result starts with the colour cells so they are never returned. A neighbour that stops
		/// destroying is only marked as seen. Any other new neighbour is returned only if one of
		/// its items is HittableByNeighbor. The colour cells themselves are not part of the
		/// returned list.
		/// </summary>
		private List<int> FindHittableNeighbors(List<int> colorIndex) {
			List<int> result = new List<int>(colorIndex);
			List<int> tempresult = new List<int> ();
			foreach (int item in colorIndex) {
				if (IsHittingNeighbors (item)) {
					IList<int> items1 = board.GetNeighborIndices (item);
					foreach (var item2 in items1) {
						if (_itemHelper.IsStopDestroying (item2)) {
							if (!result.Contains (item2)) {
								result.Add (item2);
							}
							continue;
						}

						if (!result.Contains(item2)) {
							result.Add (item2);
							IList<Entity> items3 = board.GetItemsAt (item2);
							foreach (var item4 in items3) {
								if (item4.HasComponent (CId.HittableByNeighbor)) {
									tempresult.Add (item2);
									break;
								}
							}
						}
					}			
				}
			}

			return tempresult;
		}


		/// <summary>
		/// Scans every board cell from 0 to count-1, so the colour match covers the whole board.
		/// </summary>
		private void ExcuteRainbow(Entity bombItem, ColorId colorID, ILevel level) {
			List<int> colorIndex = new List<int> ();
			for (int index = 0; index < board.count; index++) {
				if (CheckItemsAt (index, colorID)) {
					// hit the target item
					colorIndex.Add (index);		
					HitAllLayers (index, false);
				}
			}

			List<int> tempresult = FindHittableNeighbors (colorIndex);
			foreach (var item in tempresult) {
				HitAllLayers (item, false);
			}
		}
		#endregion

		#region Star
		/// <summary>
		/// Each pass also collects the opposite direction, so directions 0 to 2 give three full
		/// lines through the star cell, merged in one map.
		/// </summary>
		private void ExcuteStarBullet(Entity bombItem, ILevel level) {
			int index =	bombItem.GetComponent<BoardPosition> (CId.BoardPosition).index;
			Dictionary<int, int> bulletIndices = new Dictionary<int, int>();

			for (int direction = 0; direction < 3; ++direction)
			{
				CollectBulletIndices(index, direction, bulletIndices);
			}

			List<int> positionKeys = new List<int>(bulletIndices.Keys);
			for (int i = 0; i < positionKeys.Count; i++) {
				int neighborIndex = positionKeys[i];
				HitAllLayers(neighborIndex, false);
			}
		}
		#endregion
	}
}
