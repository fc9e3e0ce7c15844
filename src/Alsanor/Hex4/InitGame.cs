/*
 * Starts a loaded game session. It hooks the frame update to the tick service, marks the game
 * loaded, and prepares passive skills and views. It then dispatches touch setup and the
 * viral-spread check, resets the tutorial and round stats, and stores the objective hitpoint
 * total. Finally it enters the RenderInitialBoard phase, announces the load, and locates the boss
 * item and its config data.
 */
using strange.extensions.command.impl;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public class InitGame : Command
	{
		#region dependencies	

		[Inject]
		public MediateViewSignal mediateView { get; set; }
		
		[Inject]
		public IGamePhases phases { get; set; }

		[Inject]
		public AddTouchesSignal addTouches { get; set; }
		
		[Inject]
		public CheckForCreamSpreadingSignal checkForViralSpreading { get; set; }
		
		[Inject]
		public ITutorial tutorial { get; set; }
		
		[Inject]
		public IRoundStats roundStats { get; set; }
		
		[Inject]
		public IRound round { get; set; }
		
		[Inject]
		public GameLoadedSignal gameLoaded { get; set; }
		
		[Inject]
		public CalculateObjectiveHitpointsSignal calculateObjectiveHitpoints { get; set; }
		
		[Inject]
		public IBoss boss { get; set; }
		
		[Inject]
		public IGameConfig gameConfig { get; set; }
		
		[Inject]
		public ILevel level { get; set; }
		
		[Inject]
		public IBoard board { get; set; }
		
		[Inject]
		public IGame game { get; set; }
		
		[Inject]
		public IUser user { get; set; }
		
		[Inject]
		public IPassiveSkillDataPerRound_Game passiveSkillDataPerRound_Game { get; set; }

		[Inject]
		public ITickService tickService { get; set; }

		[Inject]
		public IGameFrameUpdate gameFrameUpdate { get; set; }

		[Inject]
		public IUIState uiState { get; set; }

		[Inject]
		public InitGameViews initGameViews { get; set; }

		[Inject]
		public InitItemSignal initItem { get; set; }

		#endregion
		
		public InitGame()
		{
		}
		
		private void InitGameFrameUpdate()
		{
			gameFrameUpdate.phases = null;
			// Fresh instances are fetched from the binder on each run, so the update uses this
			// session's phases and command queue.
			gameFrameUpdate.phases = this.injectionBinder.GetInstance<IGamePhases>();
			gameFrameUpdate.commandQueue = null;
			gameFrameUpdate.commandQueue = this.injectionBinder.GetInstance<ICommandQueue>();
			// Removing before adding keeps a single subscription even when Execute runs again, and
			// removing a handler that isn't attached does nothing.
			tickService.onFrameUpdate -= gameFrameUpdate.OnGameFrameUpdate;
			tickService.onFrameUpdate += gameFrameUpdate.OnGameFrameUpdate;
		}

		private void InitGameView()
        {
			if(!uiState.gameState.isGameInit)
            {
				uiState.gameState.isGameInit = true;
			}

			initGameViews.Dispatch();
		}

		override public void Execute()
		{
			InitGameFrameUpdate();
			
			game.loaded = true;
			this.passiveSkillDataPerRound_Game.InitPassiveSkills();
			InitGameView();
			
			this.addTouches.Dispatch();
			this.checkForViralSpreading.Dispatch();
			this.tutorial.Reset();
			this.roundStats.Reset();
			ReturnValue<int> hits = new ReturnValue<int>();
			this.calculateObjectiveHitpoints.Dispatch(hits);
			// Read right after Dispatch returns, so it depends on the handling code writing into
			// hits synchronously.
			this.round.initialObjectiveHitpoints = hits.value;
			this.phases.Enter(PhaseType.RenderInitialBoard);
			this.gameLoaded.Dispatch();
			// The first item on the Items layer with a BossPivot component becomes the current
			// boss.
			this.boss.currentBoss = board.FindFirstItemWithComponent (LayerId.Items, CId.BossPivot);
			this.boss.currentBossData = this.gameConfig.GetBoss (this.level.bossName);
		}
	}
}
