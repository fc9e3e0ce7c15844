/*
 * Converts unused moves into bombs at the end of a round. When its counter is zero on entry, it
 * works out how many bombs to spawn: moves left minus moves already placed, capped by the number
 * of normal gems. It then schedules one delayed spawn per bomb. Each spawn removes and scores a
 * random normal gem, flies a bomb prefab from the HUD to that cell and turns the cell's item into
 * a bomb on arrival. If all moves are used up or no normal gem remains, it goes to clean-up
 * instead. When nothing is left to place, it activates the board's bombs and enters item handling.
 */
using UnityEngine;
using System;
using Entitas;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    public class LastHurrahHandleItemPlacing : strange.extensions.command.impl.Command
    {
		/// <summary>
		/// Counts spawns still to finish. It drops by one when a bomb lands, or straight away when
		/// a spawn finds no normal gem.
		/// </summary>
		private int _willSpawnBombCount = 0;
		/// <summary>
		/// The delayed spawn callbacks read only these cached copies, so UpdateMemberArgs must run
		/// before any spawn is scheduled.
		/// </summary>
		private IItemHelper m_itemHelper;
		private IScore m_score;
		private ILastHurrah m_lastHurrah;
		private RemoveAndScoreItemHelper m_removeAndScoreItem;
		private DissolveItemHelper m_dissolveItem;
		private MoveItemToSignal m_moveItemTo;
		private IBoard m_board;
		private IItemFactory m_itemFactory;
		private ResetItemSignal m_resetItem;
		private UpdateScoreAndObjectivesUIHelper _updateScoreAndObjectivesUIHelper;
		private UpdateMovesUIHelper _updateMovesUIHelper;
        [Inject]
        public ILastHurrah lastHurrah { 
            get; 
            set; }
        [Inject]
        public IItemHelper itemHelper { 
            get; 
            set; }
        [Inject]
        public IRound round { 
            get; 
            set; }
        [Inject]
        public RemoveAndScoreItemHelper removeAndScoreItem { 
            get; 
            set; }
        [Inject]
        public DissolveItemHelper dissolveItem { 
            get; 
            set; }
        [Inject]
        public IBoard board { 
            get; 
            set; }
        [Inject]
        public IItemFactory itemFactory { 
            get; 
            set; }
        [Inject]
        public MoveItemToSignal moveItemTo { 
            get; 
            set; }
        [Inject]
        public UpdateMovesUIHelper updateMovesUIHelper { 
            get; 
            set; }
        [Inject]
        public UpdateScoreAndObjectivesUIHelper updateScoreAndObjectivesUIHelper { 
            get; 
            set; }
        [Inject]
        public IGamePhases phases { 
            get; 
            set; }
        [Inject]
        public ISettings settings { 
            get; 
            set; }
        [Inject]
        public IScore score { 
            get;
            set; }
        [Inject]
        public ResetItemSignal resetItem { 
            get;
            set; }
        
        /// <summary>
        /// RoundBomb fills two of the four entries, so it has twice the weight of each other bomb
        /// in the random pick.
        /// </summary>
        private ItemTypeId[] _placableItems = new ItemTypeId[]
        {
            ItemTypeId.RoundBomb, 
            ItemTypeId.RoundBomb,
            ItemTypeId.DoubleRoundBomb, 
            ItemTypeId.StarBomb,
        };
        
        public override void Execute()
        {
        	// All moves are used up, so there is nothing to convert. The next step is scoring
        	// after clean-up.
        	if ( round.moves == round.maxMoves ) 
		{
			lastHurrah.nextPhase = PhaseType.LastHurrahScoring;
			phases.Enter(PhaseType.LastHurrahCleanUp);
			updateScoreAndObjectivesUIHelper.Execute();
			updateMovesUIHelper.Execute();
			return;
		}
        	
            if (_willSpawnBombCount <= 0) 
            {
				UpdateMemberArgs ();

				var normalGems = m_itemHelper.GetItemsOfCId(CId.Normal_Gem);

				if (normalGems.Count > 0)
				{
					// For example, maxMoves 30, moves 22 and movesPlaced 0 give 8 bombs.
					_willSpawnBombCount = round.maxMoves - round.moves - m_lastHurrah.movesPlaced;
					// With only 5 normal gems, the count drops to 5 and moves becomes 30 - 5 + 0 =
					// 25. The moves UI then shows only the moves that can become bombs.
					if ( normalGems.Count < _willSpawnBombCount ) 
					{
						_willSpawnBombCount = normalGems.Count;
						round.moves = round.maxMoves - _willSpawnBombCount + m_lastHurrah.movesPlaced;
						updateScoreAndObjectivesUIHelper.Execute();
						updateMovesUIHelper.Execute();
					}
					
					if (_willSpawnBombCount > 0)
					{
						// Spawn i runs after i times the interval. With an interval of 0.1 and 8
						// bombs, they start at 0, 0.1, ..., 0.7 seconds.
						float perSpawnInterval = GameMediator_UGUI.Instance.GetPerSpawnBombIntervalTime();
                        for (int i = 0; i<_willSpawnBombCount; i++)
						{
                            calmefen.InvokeS.Run( ()=>  {
                                                    SpawnBoombAndReplaceItem ();
						},  i * perSpawnInterval);
						}
					}
				}
				else 
				{
					// No normal gem is left to turn into a bomb, so the sequence skips to clean-up
					// without changing nextPhase.
					phases.Enter(PhaseType.LastHurrahCleanUp);
					updateScoreAndObjectivesUIHelper.Execute();
					updateMovesUIHelper.Execute();
					return;
				}
            }
            
            // The count is zero here only when the recompute above found nothing left to place.
            // All waiting bombs are then activated and scoring follows item handling.
            if ( _willSpawnBombCount <= 0 )
            {
				_willSpawnBombCount = 0;
                LastHurrahHelper.ActivateItems(m_board, settings);
                m_lastHurrah.nextPhase = PhaseType.LastHurrahScoring;
                phases.Enter(PhaseType.LastHurrahHandleItems);
            }
            else
            {
                // Spawns are still pending, so the rendering phase keeps running while the bombs
                // fly.
                phases.Enter(PhaseType.LastHurrahRenderItemPlacing);
            }
        }

		void UpdateMemberArgs()
		{
			m_itemHelper = itemHelper;
			m_score = score;
			m_lastHurrah = lastHurrah;
			m_removeAndScoreItem = removeAndScoreItem;
			m_dissolveItem = dissolveItem;
			m_moveItemTo = moveItemTo;
			m_board = board;
			m_itemFactory = itemFactory;
			m_resetItem = resetItem;
			_updateScoreAndObjectivesUIHelper = updateScoreAndObjectivesUIHelper;
			_updateMovesUIHelper = updateMovesUIHelper;

		}

		/// <summary>
		/// The gem list is read when the callback runs, not when it was scheduled. movesPlaced
		/// rises by one whether or not a gem was found.
		/// </summary>
		void SpawnBoombAndReplaceItem()
		{         
			var normalGems = m_itemHelper.GetItemsOfCId(CId.Normal_Gem);

			if ( normalGems.Count > 0 )
			{
				float perSpawnFlyTime = GameMediator_UGUI.Instance.GetPerSpawnBombFlyTime();
				var gem = (Entity)normalGems.Random();
				int index = gem.GetComponent<BoardPosition>(CId.BoardPosition).index;
				// The board index is read before the gem is removed and dissolved, and the bomb is
				// sent to that index.
				RemoveNormalGem(gem);
				SpawnItem(gem, perSpawnFlyTime, index);
				
				var sv = gem.GetComponent<ScoringValue> (CId.ScoringValue);
				if ( sv != null ) 
				{
					var tbs = gem.GetComponent<ToBeScored>(CId.ToBeScored);
					// The ToBeScored amount is clamped to 1..2 and used as a multiplier. For
					// example, a value of 60 with amount 3 adds 120.
					var ratio = Mathf.Clamp ( tbs.amount , 1 , 2 );
					m_score.AddScore ( sv.amount * ratio  , index);
				}
				
			}
			else
			{
				_willSpawnBombCount -= 1;
			}

			m_lastHurrah.movesPlaced += 1;

			_updateScoreAndObjectivesUIHelper.Execute ();
			_updateMovesUIHelper.Execute();
		}

		void RemoveNormalGem(Entity gem)
		{
			m_removeAndScoreItem.Execute(gem, new RemoveAndScoreItemHelper.Options
				{
					removeView = false,
					spawnItem = false,
				});
			m_dissolveItem.Execute(gem);
		}

		/// <summary>
		/// The prefab comes from the pool, plays its idle event and has its effect view disabled.
		/// It then flies from the HUD's fly-bird position to the cell's screen position over
		/// spawnDuration.
		/// </summary>
		void SpawnItem(Entity gem, float spawnDuration, int index)
		{
			ItemTypeId randBombType = GetRandomBombItemType();
			string prefabPath = GetBombPrefabPathWithItemType(randBombType);
			GameObject randBombPrefabTmp = prefabPath.InstantiateWithPool ();
			ModelInstance.Instance.audioService.Play(AudioId.flyBridBomb);
			ItemEvents.Event idle = new ItemEvents.Event
			{
				id = ItemEventId.Idle,
			};
			ComponentEffectView componentTmp = randBombPrefabTmp.GetComponent<ComponentEffectView>();
			componentTmp.OnEvent(idle);
			componentTmp.enabled = false;
			
			
			// The layer change waits for the idle event's delay plus one frame's deltaTime.
			calmefen.InvokeS.Run( ()=>  { 
									  
									  calmefen.UnityHelper.SetLayerRecursively( componentTmp.gameObject, 12 );
                                     }, idle.delay + Time.deltaTime );

            randBombPrefabTmp.transform.position = calmefen.UIManager.GetUIComponent<GameHudView_UGUI>(false).GetFlyBirdWorldPosition();
			Vector2 toPos = m_board.GetScreenPos( index );
			calmefen.MoveTo moveCpmponent = ExtensionActionS.MoveTo ( randBombPrefabTmp.gameObject ,  (Vector3)toPos, spawnDuration , true );
			// The item entity at the target cell is captured before the flight, and the completion
			// callback turns that entity into the bomb.
			Entity itemTmp = m_board.GetItemAt(LayerId.Items, index);
			moveCpmponent.onCompleteFunc += ( calmefen.ActionS action) =>
			{
				InitBombWithItemType(randBombType, itemTmp, index);
				// After 0.1 seconds the removed gem is reset, the prefab goes back to the pool and
				// the pending count drops by one.
				calmefen.InvokeS.Run ( () =>  {
					
					m_resetItem.Dispatch(gem);
					randBombPrefabTmp.DestroyWithPool();
					_willSpawnBombCount -= 1;
					
				} , 0.1f );
			};
			m_moveItemTo.Dispatch(itemTmp, index, 0, false);
		}

		/// <summary>
		/// Maps the random pick to a bomb type. Any value other than DoubleRoundBomb or StarBomb
		/// becomes RoundBomb.
		/// </summary>
		ItemTypeId GetRandomBombItemType ()
		{
			ItemTypeId type = _placableItems.Random();
			ItemTypeId randBombType = ItemTypeId.None;
			switch (type)
			{
			case ItemTypeId.DoubleRoundBomb:
				randBombType = ItemTypeId.DoubleRoundBomb;
				break;
			case ItemTypeId.StarBomb:
				randBombType = ItemTypeId.StarBomb;
				break;
			default:
				randBombType = ItemTypeId.RoundBomb;
				break;
			}
			
			return randBombType;
		}
		
		/// <summary>
		/// Uses the same mapping as GetRandomBombItemType, then adds a PlaySound component to the
		/// new bomb.
		/// </summary>
		void InitBombWithItemType(ItemTypeId type, Entity item, int index)
		{
			switch (type)
			{
			case ItemTypeId.DoubleRoundBomb:
				m_itemFactory.InitDoubleRoundBomb(item, index);
				break;
			case ItemTypeId.StarBomb:
				m_itemFactory.InitStarBomb(item, index);
				break;
			default:
				m_itemFactory.InitRoundBomb(item, index);
				break;
			}
			PlaySound play = item.AddComponent<PlaySound>(CId.PlaySound);
		}
		
		/// <summary>
		/// Returns the pooled prefab path for the flying bomb. Any type other than DoubleRoundBomb
		/// or StarBomb uses the round bomb prefab.
		/// </summary>
		string GetBombPrefabPathWithItemType(ItemTypeId type)
		{
			string path = string.Empty;
			switch (type)
			{
			case ItemTypeId.DoubleRoundBomb:
				path = "Prefabs/Game/Items/Bomb/DoubleBombPrefab";
				break;
			case ItemTypeId.StarBomb:
				path = "Prefabs/Game/Items/Bomb/StarBombPrefab";
				break;
			default:
				path = "Prefabs/Game/Items/Bomb/RoundBombPrefab";
				break;
			}
			
			return path;
		}

    }
}
