/*
 * Answers questions about the item stacks on the board by reading IBoard: whether an index is
 * blocked, swappable or droppable, whether it stops destruction, how many items of a type exist
 * and where they are, and which neighbors a hit spreads to. Most index checks read every entity at
 * the index through GetItemsAt, scanning from the end of the list toward the start.
 * FindHittableNeighbors and RemoveHitpointsOverHitpoints build on the single-index checks to grow
 * sets of indices. The static type lists answer type-only questions without touching the board.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Alsanor.Utils;
using Entitas;


namespace Alsanor.Hex4
{
	public class ItemHelper : IItemHelper
	{
		static private List<ItemTypeId> _dropItemTypes = new List<ItemTypeId>() { ItemTypeId.Drop1, ItemTypeId.Drop2, ItemTypeId.Drop3 };
		/// <summary>
		/// The types in this list are the only ones itemTypeCanFly accepts.
		/// </summary>
		static private List<ItemTypeId> _FlyItemTypes = new List<ItemTypeId>() { ItemTypeId.BackgroundField, ItemTypeId.Caged, ItemTypeId.CannonGem, ItemTypeId.Climber, ItemTypeId.Creator, ItemTypeId.Dirt, ItemTypeId.Drop1, ItemTypeId.Drop2, ItemTypeId.Drop3, ItemTypeId.Layered, ItemTypeId.Tape, ItemTypeId.Cream, ItemTypeId.Wheel };

		public ItemHelper()
		{
		}

		[Inject]
		public IBoard board { get; set; }
		[Inject]
		public ISettings settings { get; set; }

		public static bool itemTypeCanFly(ItemTypeId type)
		{
			return _FlyItemTypes.Contains(type);
		}

		public bool IsBlocked( int index )
		{
			IList<Entity> items = board.GetItemsAt( index );
			var isBlocked = false;
			// One Blocking or SwapBlocking entity at the index is enough, and the scan stops at
			// the first one found.
			for( int i = items.Count - 1; i >= 0; i-- )
			{
				Entity item = items[ i ];
				if( item.HasComponent(CId.Blocking) || item.HasComponent(CId.SwapBlocking) )
				{
					isBlocked = true;
					break;
				}
			}
			return isBlocked;
		}

		public bool IsDroppable( int index )
		{
			IList<Entity> items = board.GetItemsAt( index );
			bool droppable = false;
			for( int i = items.Count -	1; i >= 0; i-- )
			{
				Entity item	= items[ i ];
				if( item.HasComponent(CId.Droppable) )
				{
					droppable = true;
					break;
				}
			}
			return droppable;
		}

		public bool IsSwappable( int index )
		{
			IList<Entity> items = board.GetItemsAt( index );
			bool canSwap = false;
			bool isSwapBlocked = false;
			// A SwapBlocking entity anywhere in the stack makes the index unswappable, even when a
			// Swappable entity is also present. The loop stops as soon as it meets one.
			for( int i = items.Count - 1; i >= 0; i -- )
			{
				Entity item = items[ i ];
				if( item.HasComponent(CId.SwapBlocking) )
				{
					isSwapBlocked = true;
					break;
				}
				if ( !canSwap && item.HasComponent( CId.Swappable ) )
				{
					canSwap = true;
				}
			}
			// An index with no entities also gives false, because canSwap never becomes true.
			return canSwap && !isSwapBlocked;

		}

		/// <summary>
		/// Unlike the index overload, this checks only whether the type is one of the three drop
		/// types and reads no components.
		/// </summary>
		public	bool IsDroppable( ItemTypeId id )
		{
			return _dropItemTypes.Contains(id);
		}

		public bool IsDestructableBlocker( int index )
		{
			var isEmpty = false;

			var items = board.GetItemsAt(index);

			for (int i = 0; i < items.Count; i++)
			{
				var item = items[i];

				// Gives true when a single entity has both Hitpoints and Blocking, meaning a
				// blocker that can be damaged.
				if (item != null && item.HasComponent(CId.Hitpoints) && item.HasComponent(CId.Blocking))
				{
					isEmpty = true;
					break;
				}
			}

			return isEmpty;
		}

		public int AmountOnBoard( ItemTypeId id )
		{
			int amount = 0;
			// Counts matching entities rather than indices, so two matching entities at one index
			// count as two.
			IterateOverAllBoardItems( id, (index, item) => amount++ );
			return amount;
		}

		public List<Entity> GetItemsOfCId(int cId)
		{
			var items = new List<Entity>();
			for( int rI = 0; rI < board.allIndices.Count; rI++ )
			{
				int index = board.allIndices[rI];
				IList<Entity> entities = board.GetItemsAt( index );
				for( int i = 0; i < entities.Count; i++ )
				{
					Entity entity = entities[ i ];
					if (entity != null && entity.HasComponent(cId)) 
					{
						items.Add(entity);
					}
				}
			}
			return items;
		}

		public List<int> GetIndices(ItemTypeId id)
		{
			var indices = new List<int>();
			// An index holding two matching entities is added twice.
			IterateOverAllBoardItems(id, (index, item) => indices.Add(index));
			return indices;
		}

		/// <summary>
		/// Walks board.allIndices in order and every entity at each index. It calls iterator with
		/// the index and the entity for each entity whose ItemType id equals id; entities without
		/// an ItemType component are skipped.
		/// </summary>
		public void IterateOverAllBoardItems( ItemTypeId id, Action<int, Entity> iterator )
		{
			for( int rI = 0; rI < board.allIndices.Count; rI++ )
			{
				int index = board.allIndices[rI];
				IList<Entity> entities = board.GetItemsAt( index );
				for( int i = 0; i < entities.Count; i++ )
				{
					Entity entity = entities[ i ];
					if (entity != null && entity.HasComponent(CId.ItemType)) 
					{
						var itemType = entity.GetComponent<ItemType>( CId.ItemType );
                        if (itemType.id == id)
						{
							iterator(index, entity);
						}
					}
				}
			}
		}

		public bool IsBlockingOrGlue(int index)
		{
			// Only the Items layer is checked. A missing item, an item without an ItemType, or a
			// Blocking type all give true.
			Entity item = board.GetItemAt(LayerId.Items, index);
			if(item == null)
				return true;
			var itemType = item.GetComponent<ItemType>( CId.ItemType );
			if(itemType == null)
				return true;
			if(itemType.id == ItemTypeId.Blocking)
				return true;
			return false;
		}

		public bool IsStopDestroying( int index )
		{
			IList<Entity> items = board.GetItemsAt( index );
			for( int i = items.Count - 1; i >= 0; i-- )
			{
				Entity item = items[ i ];
				if( item.HasComponent( CId.DestroyStopping ) )
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The scan starts at the end of the stack and stops at the first HitStopping entity, so
		/// only Hitpoints on the entities from the end up to and including that one count. For the
		/// stack [X with Hitpoints, Y with HitStopping], the scan meets Y first and breaks before
		/// X, giving false unless Y has Hitpoints itself.
		/// </summary>
		public bool HasHitpointsOverHitStopping( int index )
		{
			var hasHitPoints = false;
			IList<Entity> items = board.GetItemsAt( index );
			for( int i = items.Count - 1; i >= 0; i-- )
			{
				Entity item = items[ i ];
				if( item.HasComponent( CId.Hitpoints ) )
				{
					hasHitPoints = true;
				}
				if( item.HasComponent( CId.HitStopping ) )
				{
					break;
				}
			}
			return hasHitPoints;
		}

		public bool IsEmptyField( int index )
		{
			var field = board.GetItemAt(LayerId.Fields, index);
			// An index counts as empty when its Fields entity is missing or has no ViewComponent.
			if (field == null || !field.HasComponent(CId.ViewComponent))
				return true;
			return false;
		}

		public bool IsCoverConstrain( int index )
		{
			// Expects an entity on the Covers layer at the index.
			var field = board.GetItemAt(LayerId.Covers, index);
			if (field.HasComponent(CId.CoverConstrain))
				return true;
			return false;
		}

		public bool IsNoChangeColor( int index )
		{
			// Expects an entity on the Items layer at the index.
			var field = board.GetItemAt(LayerId.Items, index);
			if (field.HasComponent(CId.NoChangeColor))
				return true;
			return false;
		}

		public bool IsStoneBomb(Entity item)
		{
			var type = item.GetComponent<ItemType>( CId.ItemType );
			if (type != null)
			{
				// Matches exactly these seven stone bomb types; any other type, or an entity with
				// no ItemType, gives false.
				if (type.id == ItemTypeId.StoneBomb_Bomb 
					|| type.id == ItemTypeId.StoneBomb_Bullet
					|| type.id == ItemTypeId.StoneBomb_Rainbow
					|| type.id == ItemTypeId.StoneBomb_StarBullet
					|| type.id == ItemTypeId.StoneBomb_DoubleBomb
					|| type.id == ItemTypeId.StoneBomb_DoubleRainbow
					|| type.id == ItemTypeId.StoneBomb_TriBullet)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Starts from the affected indices and visits the neighbors of each one whose stack passes
		/// IsHittingNeighbors. Neighbors that stop destruction are only marked as seen. Other
		/// unseen neighbors are marked and are reported when any entity there has
		/// HittableByNeighbor. Each reported index appears once, and no input index is ever
		/// reported.
		/// </summary>
		public List<int> FindHittableNeighbors( IList<int> effectedItems )
		{
			// Seeding the seen list with the input keeps the affected indices out of the result,
			// and stops a neighbor shared by two inputs from being reported twice.
			var destroyIndicies = new List<int>(effectedItems);
			var newHitItems = new List<int>();
			foreach( int index in effectedItems )
			{
				if( IsHittingNeighbors(index) )
				{
					var neighbours = board.GetNeighborIndices( index );

					foreach( var neighbourIndex in neighbours )
					{
						if( IsStopDestroying( neighbourIndex ) )
						{
							if( !destroyIndicies.Contains( neighbourIndex ) )
							{
								destroyIndicies.Add( neighbourIndex );
							}
						}
						else if( !destroyIndicies.Contains( neighbourIndex ) )
						{
							destroyIndicies.Add( neighbourIndex );
							var	neighbourItems = board.GetItemsAt( neighbourIndex );
							foreach( var item in neighbourItems )
							{
									if( item.HasComponent( CId.HittableByNeighbor ) )
									{
										newHitItems.Add( neighbourIndex );
										break;
									}
							}
						}
					}
				}
			}
			return newHitItems;
		}

		/// <summary>
		/// The last matching entity in the scan, the one nearest the start of the list, decides the
		/// result: SwapBlocking gives false and NeighborHitting gives true. For [NeighborHitting,
		/// SwapBlocking], the scan from the end sets false and then true, so the result is true. An
		/// empty stack also gives true.
		/// </summary>
		private bool IsHittingNeighbors( int index)
		{
			var items = board.GetItemsAt( index );
			bool isNotSwapBlocking = true;
			for( int i = items.Count - 1; i >= 0; i-- )
			{
				Entity item = items[ i ];
				if(item.HasComponent(CId.SwapBlocking))
				{
					isNotSwapBlocking = false;
				}
				if( item.HasComponent( CId.NeighborHitting ) )
				{
					isNotSwapBlocking = true;
				}
			}
			return isNotSwapBlocking;
		}

		public List<int> GetStopDestroyingIndex()
		{
			var indexList = new List<int>();
			// Loops from 0 to board.count - 1 rather than over board.allIndices, keeping the
			// indices that stop destruction and have a visible field.
			for(int i=0; i<board.count; i++)
			{
				if( IsStopDestroying( i ) && !IsEmptyField(i))
					indexList.Add(i);
			}
			return indexList;
		}

		/// <summary>
		/// Adds indices in place to the given list. An index is added when its Items entity is a
		/// Droppable or a Wheel with no Hitpoints down to the first HitStopping entity, or when
		/// that entity is a Factory. Indices already in the list are skipped. Expects an
		/// Items-layer entity at each index from 0 to board.count - 1.
		/// </summary>
		public void RemoveHitpointsOverHitpoints( List<int> untouchableIndicies )
		{
			for( int i = 0; i < board.count; i++ )
			{
				if( untouchableIndicies.Contains( i ) )
				{
					continue;
				}
				Entity entity = board.GetItemAt( LayerId.Items, i );
				if( entity.HasComponent( CId.Droppable ) || entity.HasComponent( CId.Wheel ) )
				{
					bool hasHitpointsOverHitpoints = HasHitpointsOverHitStopping( i );
					if( !hasHitpointsOverHitpoints )
					{
						if( !untouchableIndicies.Contains( i ) )
						{
							untouchableIndicies.Add( i );
						}
					}
				}
			if( entity.HasComponent( CId.Factory ) )
			{
				if( !untouchableIndicies.Contains( i ) )
				{
					untouchableIndicies.Add( i );
				}
			}
			}
		}
	}
}
