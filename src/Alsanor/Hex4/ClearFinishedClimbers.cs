/*
 * Moves climbing items up the board and removes those that can climb no further.
 * HandleClimbingHelper runs once each time climber.shouldClimb is set. It scans every cell and
 * lets each climbing item swap with a climbable item above it, trying north first and then the two
 * upper diagonals in random order, or destroys a blocking stack when forced. Climbers whose upward
 * neighbours all block them are recorded in climbersReachedTop. ClearFinishedClimbers later
 * removes those items, empties the list and, if asked, resumes the round.
 */
using UnityEngine;
using strange.extensions.command.impl;
using Entitas;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Utils;

using Prineza;

namespace Alsanor.Hex4 {
	public class ClearFinishedClimbers : Command {
		[Inject]
		public bool resumeGame{ get; set; }

		[Inject]
		public IClimber climber { get; set; }

		[Inject]
		public RemoveAndScoreItemHelper removeAndScore { get; set; }

		[Inject]
		public IRound round { get; set; }

		[Inject]
		public IGamePhases phases { get; set; }

		[Inject]
		public ICreamSpread viralSpread { get; set; }

		[Inject]
		public EnterHandleItemsSignal handleItems { get; set; }

		public override void Execute() {
			foreach( Entity climber in climber.climbersReachedTop ) {
				climber.EnsureComponent( CId.PreventScoring );
				// The options remove the view without spawning an item in the climber's place.
				removeAndScore.Execute( climber, new RemoveAndScoreItemHelper.Options(){ removeView = true, spawnItem = false } );
				climber.PreventComponent( CId.RegisterObjective );
			}
			// Cleared here so the same climbers are not removed again on the next call.
			climber.climbersReachedTop.Clear();
			if( resumeGame ) {
				round.gameMode = GameMode.Running;
				// While the game is paused, item handling is deferred by storing it as the phase
				// to resume. Otherwise spreading is stopped and item handling starts now.
				if( phases.currentType == PhaseType.Pausing ) {
					round.pausedPhase = PhaseType.HandleItems;
				} else {
					viralSpread.isSpreading = false;
					handleItems.Dispatch();
				}
			}
		}
	}

	public class HandleClimbingHelper {
		/// <summary>
		/// The outcome of one climb attempt: whether the item moved, and whether every upward
		/// neighbour blocks it.
		/// </summary>
		struct HandleClimpUpResult {
			public bool didClimb;
			public bool didReachTheTop;
		}

		struct Neighbor {
			public int index;
			public bool isPortal;
			public int direction;
		}

		/// <summary>
		/// Shuffled in place on every GetNeighbors call, so neither diagonal is preferred.
		/// </summary>
		IList<int> _upperDiagonals = new List<int>(){
			BoardNeighbors.NORTH_EAST,
			BoardNeighbors.NORTH_WEST
		};

		[Inject]
		public IClimber climber { get; set; }

		[Inject]
		public IItemFactory itemFactory { get; set; }

		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public ISettings settings { get; set; }

		[Inject]
		public IEntityCache itemCache { get; set; }

		[Inject]
		public ScoreItemHitsHelper scoreItemHits { get; set; }

		[Inject]
		public RemoveAndScoreItemHelper removeAndScore { get; set; }

		[Inject]
		public DissolveItemHelper dissolveItem { get; set; }

		[Inject]
		public IItemHelper itemHelper { get; set; }

		[Inject]
		public IConnections connections { get; set; }

		[Inject]
		public HitAllLayersHelper hitAlllayers { get; set; }

		/// <summary>
		/// Clears shouldClimb first, so each flag yields one pass. The pass walks a copy of
		/// board.allIndices. itemsMoved stops a climber that already moved, and the item it swapped
		/// with, from moving again in the same pass. didClimb ends true if any climber moved.
		/// </summary>
		public void Execute( ReturnValue<bool> didClimb ) {
			didClimb.value = false;
			if( ! climber.shouldClimb ){
				return;
			}
			climber.shouldClimb = false;

			List<int> indices = new List<int>( board.allIndices );
			List<Entity> itemsMoved = new List<Entity>();
			for( int j = 0, jc = indices.Count; j < jc;++j ) {
				int i = indices[ j ];
				Entity item = board.GetItemAt( LayerId.Items, i );

				if( itemsMoved.Contains( item ) || !item.HasComponent( CId.Climbing ) ){
					continue;
				}

				if( itemHelper.IsCoverConstrain( i ) ) {
					continue;
				}

				IList<Neighbor> neighbors = GetNeighbors( i );

				var result = HandleClimbUp( neighbors, itemsMoved, i, item, true );

				// A finished climber without HelpClimber is queued for ClearFinishedClimbers. One
				// with HelpClimber instead hits all layers at its cell.
				if( result.didReachTheTop && ! item.HasComponent( CId.HelpClimber ) ) {
					climber.climbersReachedTop.Add( item );
				} else if( result.didReachTheTop && item.HasComponent( CId.HelpClimber ) ) {
					hitAlllayers.Execute( i, true, 0f );
				}

				didClimb.value |= result.didClimb;
			}
		}

		/// <summary>
		/// Returns candidate cells in the order north, then the two upper diagonals shuffled.
		/// Off-board (-1) and cover-constrained cells are dropped. A portal exit to the north turns
		/// the candidate into the cell north of the connected cover, flagged as a portal move.
		/// </summary>
		IList<Neighbor> GetNeighbors( int index ) {
			List<Neighbor> neighbors = new List<Neighbor>();
			List<int> directions = new List<int>(){ BoardNeighbors.NORTH };

			_upperDiagonals.Shuffle();
			directions.AddRange( _upperDiagonals );

			for( int j = 0, jc = directions.Count; j < jc; ++j) {
				int direction = directions[ j ];
				int i = board.GetNeighborIndex( index, direction );

				if( i == -1 ) {
					continue;
				}

				if( itemHelper.IsCoverConstrain( i ) ) {
					continue;
				}

				var portalExit = board.GetItemAt( LayerId.Covers, i );
				var itemAbove = board.GetItemAt( LayerId.Items, i );
				bool isPortal = false;
				if( direction == BoardNeighbors.NORTH && portalExit.HasComponent( CId.PortalExit ) ) { // item above index is portal
					i = connections.GetConnection( LayerId.Covers, i );
					i = board.GetNeighborIndex( i, BoardNeighbors.NORTH );
					isPortal = true;
				} else if( direction == BoardNeighbors.NORTH && itemAbove.HasComponent( CId.Window ) ) {
					// item above index is window so climb up and above the window
					int i2 = i;
					while( itemAbove.HasComponent( CId.Window ) && i2 > 0 ) {
						i = i2;
						i2 = board.GetNeighborIndex( i, direction );
						if (i2 > 0) {
							itemAbove = board.GetItemAt( LayerId.Items, i );
						}
					}
				}

				if( i > -1 ) {
					neighbors.Add( new Neighbor() { index = i, isPortal = isPortal, direction = direction } );
				}
			}
			return neighbors;
		}

		/// <summary>
		/// Tries the neighbours in order and stops at the first climbable one that lets the climber
		/// move. An unblocked neighbour swaps places with the climber. A blocked one has its stack
		/// destroyed when forceClimb is set. Neighbours checked before that break with
		/// ClimberLoseCondition on their item or field count as blocked. The top is reached when
		/// every neighbour is blocked, so an empty neighbour list also counts as the top.
		/// </summary>
		HandleClimpUpResult HandleClimbUp( IList<Neighbor> neighbors, List<Entity> itemsMoved, int index, Entity item, bool forceClimb=false ) {
			bool didClimb = false;
			int blocked = 0;

			for( int i = 0, count = neighbors.Count; i < count; ++i ) {
				Neighbor neighbor = neighbors[ i ];
				int neighborIndex = neighbor.index;
				Entity neighborItem = board.GetItemAt( LayerId.Items, neighborIndex );
				if( itemHelper.IsCoverConstrain( neighborIndex ) ) {
					continue;
				}

				if( neighborItem.HasComponent( CId.Climbable ) ) {
					if( ! itemHelper.IsBlocked( neighborIndex ) ) {
						// The climbable item moves down into the climber's cell first, then the
						// climber takes the neighbour's cell, so the two swap slots.
						if( neighbor.isPortal ) {
							MoveThroughPortal( neighborItem, neighborIndex, index, -1 );
						} else {
							MoveItemTo( neighborItem, index, settings.climberMoveAnimationDuration ); // climb above, away from x2, x4, ...
						}
						didClimb = true;
					} else if( forceClimb ) {
						DestroyItemStack( index, item, neighborIndex );
						didClimb = true;
					}

					if( didClimb ) {
						if( neighbor.isPortal ) {
							MoveThroughPortal( item, index, neighborIndex, 1 );
						} else {
							MoveItemTo( item, neighborIndex, settings.climberMoveAnimationDuration ); // climb into hex above
						}
						AddClimbItemEvent( item, neighbor.direction );
						itemsMoved.Add( item );
						itemsMoved.Add( neighborItem );
						break; //climb only one tile up (depending on cover entrance)
					}
				}

				Entity field = board.GetItemAt( LayerId.Fields, neighborIndex );
				// climber loses if there is some blocker above
				if( neighborItem.HasComponent( CId.ClimberLoseCondition ) || field.HasComponent( CId.ClimberLoseCondition ) ) {
					blocked++;
				}
			}

			// treat reached top if all neighbors are blocked
			bool didReachTheTop = blocked == neighbors.Count;

			return new HandleClimpUpResult(){ didClimb = didClimb, didReachTheTop = didReachTheTop} ;
		}

		/// <summary>
		/// Builds a four-step path. The item hops one unit from the start along the direction sign
		/// at half duration, reappears one unit short of the target at half duration, then finishes
		/// at the target. direction -1 reverses the offsets for the item leaving the other way. The
		/// board slot changes only for an on-board targetIndex.
		/// </summary>
		void MoveThroughPortal( Entity item, int startIndex, int targetIndex, int direction ){
			MovePath path = item.EnsureComponent<MovePath>( CId.MovePath );
			Vector2 startPos = board.GetScreenPos( startIndex );
			Vector2 targetPos = board.GetScreenPos( targetIndex );
			path.AddStep( startPos, 0, BoardNeighbors.NONE );
			path.AddStep( startPos + new Vector2( 0, direction ), settings.climberMoveAnimationDuration/2f, BoardNeighbors.NORTH );
			path.AddStep( targetPos - new Vector2( 0, direction ), settings.climberMoveAnimationDuration/2f, BoardNeighbors.NONE );
			path.AddStep( targetPos, settings.climberMoveAnimationDuration, BoardNeighbors.NORTH );

			BoardPosition boardPos = item.GetComponent<BoardPosition>( CId.BoardPosition );
			item.EnsureComponent<ScreenPosition>( CId.ScreenPosition );
			item.EnsureComponent( CId.UpdateScreenPosition );

			if( targetIndex >= 0 && targetIndex < board.count ) {
				boardPos.index = targetIndex;
				board.SetItemAt( boardPos.layerId, item, targetIndex );
			}
		}

		/// <summary>
		/// Each item with hitpoints in the neighbour stack has its full remaining hitpoints
		/// registered for objectives. It is then destroyed, scored, removed while its view is kept,
		/// dissolved, and given a HitpointsChanged event down to 0. The climber's own cell gets a
		/// fresh empty item, because the climber moves out of it next.
		/// </summary>
		void DestroyItemStack( int index, Entity item, int neighborIndex ) {
			IList<Entity> itemsStack = board.GetItemsAt( neighborIndex );
			for( int i = 0, count = itemsStack.Count; i < count; ++i ) {
				Entity stackItem = itemsStack[ i ];
				if( stackItem.HasComponent( CId.Hitpoints ) ) {
					int hitpoints = stackItem.GetComponent<Hitpoints>( CId.Hitpoints ).amount;
					stackItem.EnsureComponent<RegisterObjective>( CId.RegisterObjective ).amount = hitpoints;
					stackItem.EnsureComponent<Damage>( CId.Damage ).destroy = true;
					scoreItemHits.Execute( stackItem );
					removeAndScore.Execute( stackItem, new RemoveAndScoreItemHelper.Options(){ removeView = false, spawnItem = false } );
					dissolveItem.Execute( stackItem );
					AddRemoveHitpointsItemEvent( item, stackItem, hitpoints );
				}
			}
			Entity dummy = itemCache.CreateEntity();
			itemFactory.InitEmptyItem( dummy, index, LayerId.Items );
			board.SetItemAt( LayerId.Items, dummy, index );
		}

		static void AddRemoveHitpointsItemEvent( Entity item, Entity stackItem, int hitpointsStart ) {
			ItemEvents itemEvents = stackItem.EnsureComponent<ItemEvents>( CId.ItemEvents );
			ItemEvents.Event itemEvent = new ItemEvents.Event();
			itemEvent.id = ItemEventId.HitpointsChanged;
			itemEvent.options["hitpointsStart"] = hitpointsStart;
			itemEvent.options["hitpoints" ] = 0;
			itemEvent.AddBaseDelay( item );
			itemEvents.events.Add( itemEvent );
		}

		void AddClimbItemEvent( Entity item, int direction ) {
			ItemEvents itemEvents = item.EnsureComponent<ItemEvents>( CId.ItemEvents );
			ItemEvents.Event itemEvent = new ItemEvents.Event();
			itemEvent.id = ItemEventId.Climb;
			itemEvent.options["direction"] = direction;
			itemEvents.events.Add( itemEvent );
		}

		/// <summary>
		/// An existing Moving component keeps its original start cell and duration and is only
		/// retargeted; e.g. an item already moving from (2,5) keeps that start. The board slot is
		/// reassigned only for an on-board targetIndex.
		/// </summary>
		void MoveItemTo( Entity item, int targetIndex, float duration ) {
			BoardPosition boardPos = item.GetComponent<BoardPosition>( CId.BoardPosition );
			Moving moving;

			if( item.HasComponent( CId.Moving ) ) {
				moving = item.GetComponent<Moving>( CId.Moving );
			} else {
				moving = item.AddComponent<Moving>( CId.Moving );

				moving.startX = board.GetGridX( boardPos.index );
				moving.startY = board.GetGridY( boardPos.index );
				moving.duration = duration;
			}
			moving.targetIndex = targetIndex;

			item.EnsureComponent<ScreenPosition>( CId.ScreenPosition );
			item.EnsureComponent( CId.UpdateScreenPosition );

			if( targetIndex >= 0 && targetIndex < board.count ) {
				boardPos.index = targetIndex;
				board.SetItemAt( boardPos.layerId, item, targetIndex );
			}
		}
	}
}
