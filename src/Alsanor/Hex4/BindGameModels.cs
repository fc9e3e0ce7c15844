/*
 * Registers the game-session models and helpers in the StrangeIoC injection binder, then binds the
 * current level and its tutorial as instances. Interface models go through BindModel, and concrete
 * helper classes are bound to themselves. Every one of these bindings is a singleton, so each
 * injection point in the session shares one object. The injected level list, tutorial list and
 * user are read only at the end, to pick the level and to decide whether its looked-up tutorial is
 * replaced.
 */
using strange.extensions.command.impl;


namespace Alsanor.Hex4
{
	public class BindGameModels : Command
	{
		public BindGameModels()
		{
		}
		
		#region dependencies

		/// <summary>
		/// Supplies the current level and the current level index used to classify it.
		/// </summary>
		[Inject]
		public ILevelList levelList { get; set; }
		
		[Inject]
		public ITutorialList tutorials { get; set; }

		/// <summary>
		/// Star counts read from here decide whether a level has already been played.
		/// </summary>
		[Inject]
		public IUser user { get; set; }

		#endregion
		
		override public void Execute()
		{
			BindModel<ICrossContextSignalCache, CrossContextSignalCache>();
			BindModel<IEntityCache, EntityCache>();
			BindModel<IGamePhases, GamePhases>();
			BindModel<IBoard, Board>();
			BindModel<ILayerMap, LayerMap>();
			BindModel<ICurrentMove, Move>();
			BindModel<IScore, Score>();
			BindModel<IObjectives, Objectives>();
			BindModel<IRound, Round>();
			BindModel<ICreamSpread, CreamSpread>();
			BindModel<IClimber, Climber>();
			BindModel<IColorSweeps, ColorSweeps>();
			BindModel<ICompanion, Companion>();
			BindModel<IDropping, Dropping>();
			BindModel<IItemHelper, ItemHelper>();
			BindModel<IHint, Hint>();
			BindModel<IItemFactory, ItemFactory>();
			BindModel<ILastHurrah, LastHurrah>();
			BindModel<IOverlayText, OverlayText>();
			BindModel<IBoss, Boss>();
			BindModel<IBoost, Boost>();
			BindModel<IConnections, Connections>();
			BindModel<IAdaptiveColorSpawning, AdaptiveColorSpawning>();


			BindModel<IFindPossibleMovesHelper, FindPossibleMovesHelper>();
			BindModel<IProcessCombosHelper, ProcessCombosHelper>();

			BindModel<IPassiveSkillDataPerRound_Game, PassiveSkillDataPerRound_Game>();

			// Concrete helpers are bound to their own type, so they are injected by class rather
			// than by interface, still as one shared instance each.
			injectionBinder.Bind<RecycleSystem>().ToSingleton();
			injectionBinder.Bind<ReloadAfterSwap>().ToSingleton();
			injectionBinder.Bind<ReloadBeforeHandleItemSystem>().ToSingleton();
			injectionBinder.Bind<ResetHintHelper>().ToSingleton();
			injectionBinder.Bind<UpdateMovesUIHelper>().ToSingleton();
			injectionBinder.Bind<UpdateScoreAndObjectivesUIHelper>().ToSingleton();
			injectionBinder.Bind<PostSwapCompanionHelper>().ToSingleton();
			injectionBinder.Bind<MoveEndCompanionHelper>().ToSingleton();
			injectionBinder.Bind<HandleEndOfMoveHelper>().ToSingleton();
			injectionBinder.Bind<TutorialGemSwapHappendHelper>().ToSingleton();
			injectionBinder.Bind<ScoreComboHelper>().ToSingleton();
			injectionBinder.Bind<HitNeighborsHelper>().ToSingleton();

			injectionBinder.Bind<CheckSwappingHelper>().ToSingleton();
			injectionBinder.Bind<HitWheelHelper>().ToSingleton();
			injectionBinder.Bind<HitBossHelper>().ToSingleton();
			injectionBinder.Bind<ScoreItemHitsHelper>().ToSingleton();
			injectionBinder.Bind<RemoveAndScoreItemHelper>().ToSingleton();
			injectionBinder.Bind<DissolveItemHelper>().ToSingleton();
			injectionBinder.Bind<FindAndDissolveCombosHelper>().ToSingleton();
			injectionBinder.Bind<FindActivatedHelper>().ToSingleton();
			
			injectionBinder.Bind<HandleClimbingHelper>().ToSingleton();

			injectionBinder.Bind<AdjustColorSpawningPercentagesHelper>().ToSingleton();
			injectionBinder.Bind<SweepNextColorHelper>().ToSingleton();
			injectionBinder.Bind<StartNextSweepHelper>().ToSingleton();

			injectionBinder.Bind<HandleRefillingHelper>().ToSingleton();
			injectionBinder.Bind<FindGemClustersHelper>().ToSingleton();
			injectionBinder.Bind<AnimationHelper>().ToSingleton();
			injectionBinder.Bind<Prineza.HandleDroppableHelper>().ToSingleton();
			injectionBinder.Bind<HitAllLayersHelper>().ToSingleton();
			injectionBinder.Bind<FindCombosHelper>().ToSingleton();
			injectionBinder.Bind<HitCollateralHelper>().ToSingleton();
			injectionBinder.Bind<CheckWinningConditionsHelper>().ToSingleton();

			injectionBinder.Bind<SolveColorsHelper>().ToSingleton();
			injectionBinder.Bind<HitItemHelper>().ToSingleton();
			injectionBinder.Bind<HandleWinHelper>().ToSingleton();
			injectionBinder.Bind<RefillGemHelper>().ToSingleton();

			ILevel level = this.levelList.level;
			// The level is bound as a ready-made instance, and Weak lets a later binding of ILevel
			// replace this one.
			injectionBinder.Bind<ILevel>().To(level).ToSingleton().Weak();
			Log.Info("STARTING LEVEL : " + level.name + " [" + level.id + "]");

			ITutorial tutorial = this.tutorials.GetTutorial(level.name);
			LevelType.TypeID type = LevelType.GetLevelType(levelList.currentLevelIndex);
			// Only Mini, Live and Activity levels can lose their tutorial, and any other type
			// keeps the one looked up by name. Mini levels read stars from the mini-level data,
			// and the other two read from the user's general star record.
			if(type == LevelType.TypeID.Mini)
			{
				int starCache = this.user.miniLevelData.GetLevelStarByLevel(levelList.currentLevelIndex);
				// A level that already has stars, e.g. a starCache of 2, gets a freshly
				// constructed Tutorial instead, while 0 keeps the looked-up one.
				if(starCache > 0)tutorial = new Tutorial();
			}
			else if(type == LevelType.TypeID.Live || type == LevelType.TypeID.Activity)
			{
				int starCache = this.user.GetStars(levelList.currentLevelIndex);
				if(starCache > 0)tutorial = new Tutorial();
			}
			// This is bound before hasSteps is checked, so the log line below only reports and
			// never changes what is bound.
			injectionBinder.Bind<ITutorial>().To(tutorial).ToSingleton().Weak();
			if(tutorial.hasSteps) 
				Log.Info("FOUND TUTORIAL");
			
		}

		/// <summary>
		/// Every interface binding in Execute goes through here, so changing ToSingleton changes
		/// the lifetime of all of them at once.
		/// </summary>
		private void BindModel<TInterface, T>()
		{
			injectionBinder.Bind<TInterface>().To<T>().ToSingleton();
		}
	}
}
