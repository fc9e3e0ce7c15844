/*
 * Registers the app's shared models with the StrangeIoC injection binder when the command runs.
 * Almost every interface is mapped to its concrete class as a singleton through the local Bind
 * helper, then marked CrossContext so child contexts resolve the same instance. A few bindings are
 * written out by hand: the frame-update model is bound to an object built here, and the tutorial
 * model to a new instance with no CrossContext. These bindings must exist before anything that
 * injects these interfaces is created.
 */
using strange.extensions.command.impl;
using strange.extensions.injector.api;

namespace Alsanor.Hex4
{
	public class BindCrossContextModels : Command
	{
		public BindCrossContextModels ()
		{
		}

		public override void Execute ()
		{
			// Each singleton is created when it is first resolved, so the order of these calls
			// sets no construction order.
			Bind<ITimeTicker, TimeTicker> ().CrossContext ();
			Bind<IGeneral, General> ().CrossContext ();
			Bind<ISettings, Settings> ().CrossContext ();

			Bind<ILevelList, LevelList> ().CrossContext ();

			Bind<IUIFlow, UIFlow> ().CrossContext ();

			Bind<IGameConfig, GameConfig> ().CrossContext ();

			Bind<IGame, Game> ().CrossContext ();
			Bind<IScoreAndObjectivesUpdatedArgs, ScoreAndObjectivesUpdatedArgs> ().CrossContext ();

			Bind<IUser, User> ().CrossContext ();

			Bind<ITutorialList, TutorialList> ().CrossContext ();

			Bind<IRoundStats, RoundStats> ().CrossContext ();

			Bind<IColors, Colors> ().CrossContext ();

			Bind<IBoostsConfig,BoostsConfig> ().CrossContext ();
			Bind<IBoostPurchase, BoostPurchase> ().CrossContext ();

			Bind<IMFS, MFS> ().CrossContext ();

			Bind<ISocial, Social> ().CrossContext ();
			Bind<IEnergy, Energy> ().CrossContext ();

			Bind<ICommonConfirm, CommonConfirmContex> ().CrossContext ();
			Bind<ICommonArgs, CommonArgs> ().CrossContext ();

			Bind<IScoreRankArgs, ScoreRankArgs> ().CrossContext ();

			Bind<IUITransitionState, UITransitionState> ().CrossContext ();

			Bind<ILevelUnlockList, LevelUnlockList> ().CrossContext ();

			Bind<IUnlockConfigList, UnlockConfigList>().CrossContext();

			Bind<IActivityConfig, ActivityConfig>().CrossContext();

			Bind<IMissionConfigList, MissionConfigList>().CrossContext();
			Bind<ILoginActivityConfigList, LoginActivityConfigList>().CrossContext();
			Bind<IPuzzleMissionConfigList, PuzzleMissionConfigList>().CrossContext();

			Bind<ICharacterInfoList,CharacterInfoList>().CrossContext();
			Bind<IMiniCharDic,MiniCharDic>().CrossContext();
			Bind<IAvatarItemDic,AvatarItemDic>().CrossContext();
			Bind<ISkillDic,SkillDic>().CrossContext();
			Bind<IBuffDic,BuffDic>().CrossContext();

			Bind<IThemeLevelList,ThemeLevelList>().CrossContext();

			Bind<IEtc,Etc> ().CrossContext ();
			Bind<IAvatarAnimationList,AvatarAnimationList>().CrossContext();
			Bind<IPassiveSkillDataPerRound,PassiveSkillDataPerRound>().CrossContext();

			Bind<ICustomLevelDic,CustomLevelDic>().CrossContext();
			Bind<IDiceBuffDic,DiceBuffDic>().CrossContext();
			Bind<ILocalMailDic,LocalMailDic>().CrossContext();

			//bind game service model
			Bind<ILocalizationSource,LocalizationSource>().CrossContext();
			Bind<ICommandQueue,CommandQueue>().CrossContext();

			Bind<IUIState,UIState>().CrossContext();
			Bind<ICornerAnimList,CornerAnimList>().CrossContext();
			Bind<IEventShopItemList,EventShopItemList>().CrossContext();
			Bind<IAdConfigDic,AdConfigDic>().CrossContext();

			Bind<ITreasureBoxList,TreasureBoxList>().CrossContext();

			// Built here rather than by the binder, so this exact object is the one every context
			// receives.
			IGameFrameUpdate frameUpdate=new GameFrameUpdate();
			injectionBinder.Bind<IGameFrameUpdate> ().To (frameUpdate).ToSingleton ().CrossContext ();

			// Unlike the lines around it, this binding has no CrossContext call, so it is
			// registered only in this command's own context.
			injectionBinder.Bind<ITutorial>().To(new Tutorial());

			this.Bind<ITreasureSpawnList, TreasureSpawnList>().CrossContext();

			this.Bind<IItemConfig, ItemConfig>().CrossContext();
			this.Bind<IshopConfig, ShopConfig>().CrossContext();
			this.Bind<ITaskItemConfig,TaskItemConfig>().CrossContext();
			this.Bind<ITaskConfig,TaskConfig>().CrossContext();
			this.Bind<IAchievementConfig, AchievementConfig>().CrossContext();
			this.Bind<IHelpConfig, HelpConfig>().CrossContext();

			this.Bind<IContinousLoginBonusConfig, ContinousLoginBonusConfig>().CrossContext();

		}

		/// <summary>
		/// Maps TInterface to TClass as one shared instance and returns the binding without making
		/// it cross-context, so each caller chains CrossContext itself.
		/// </summary>
		IInjectionBinding Bind<TInterface,TClass>()
		{
			return injectionBinder.Bind<TInterface>().To<TClass>().ToSingleton();
		}
	}
}
