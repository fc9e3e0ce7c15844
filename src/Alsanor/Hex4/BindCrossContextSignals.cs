/*
 * Registers the game signals as cross-context singletons, so a signal dispatched in one context
 * reaches listeners added in any other. Each signal type is bound to itself through the BindSignal
 * helper, and no signal gets a separate implementation class. Commands that inject any of these
 * signals rely on this command having run first.
 */
using strange.extensions.command.impl;
using strange.extensions.injector.api;

namespace Alsanor.Hex4
{
	public class BindCrossContextSignals : Command
	{		
		public BindCrossContextSignals()
		{
		}

		public override void Execute()
		{
			// Each call binds a different signal type, so the order of these calls does not change
			// the result.
			BindSignal<RefreshFromConfigSignal>();

			BindSignal<StartGameSignal>();
			BindSignal<GameStartedSignal>();
			BindSignal<ResumeGameSignal>();
			BindSignal<PostResumeGameSignal>();
			BindSignal<ResumeGameSafelySignal>();
			BindSignal<CancelGameSignal>();
			BindSignal<PauseGameSignal>();
			BindSignal<AddMovesSignal>();
			BindSignal<RestartLevelSignal>();
			BindSignal<RemoveGameSignal>();
			BindSignal<BoostInputSignal> ();
			BindSignal<ShowCommonTutorialStepSignal> ();
			BindSignal<HideCommonTutorialSignal> ();
			BindSignal<CommonTutorialSignal> ();

			BindSignal<GameLoadedSignal> ();

			BindSignal<StartLastHurrahSignal> ();

			BindSignal<TurnEndSignal> ();
			BindSignal<HideHitMessageSignal> ();

			BindSignal<HandleMatchEndSignal> ();

			BindSignal<ManagedViewEventSignal> ();

			BindSignal<QuitGameSignal> ();
			BindSignal<BuyExtraMovesOKSignal> ();
			BindSignal<BuyClimberContinueOKSignal> ();
			BindSignal<MovesUpdatedSignal> ();
			BindSignal<ClearFinishedClimbersSignal> ();
			BindSignal<RenameSignal> ();

			BindSignal<SaveUserSignal> ();

			BindSignal<FBLoginOKSignal> ();

			BindSignal<TrackSignal> ();
			BindSignal<TrackFunnelSignal> ();

			BindSignal<TrackPuzzleSignal>();
			BindSignal<GameEndedSignal>();
			BindSignal<CurrentLevelIndexChangedSignal>();

			BindSignal<ActivateEditorInputSignal> ();
			BindSignal<CalculateObjectiveHitpointsSignal> ();
			BindSignal<ShowHintMessageSignal> ();
			BindSignal<PlayOutMovesSignal> ();

			BindSignal<UpdateBoostsUISignal> ();
			BindSignal<ShowBoostBubbleSignal> ();

			BindSignal<ShowBoostButtonDiscountSignal>();

			BindSignal<SetBackgroundColorSignal> ();

			BindSignal<EditorModeChangedSignal> ();

			BindSignal<UnlockEntrySignal>();

			BindSignal<RefreshMissionSignal>();

			BindSignal<PlayUIAnimationSignal>();

			BindSignal<DelayScreenFlow>();

			BindSignal<CompanionSkilltInputSignal>();

			BindSignal<TrackBoostSignalCrossContex>();

			BindSignal<StartAppSignal>();

			BindSignal<SetCompanionCharacterAnimationSignal>();

			BindSignal<EscSignal>();

			BindSignal<JumpToLevelSignal>();
		}

		/// <summary>
		/// With no To call the type is bound to itself. ToSingleton makes every injection share one
		/// signal object, which is what lets AddListener in one place and Dispatch in another meet.
		/// </summary>
		IInjectionBinding BindSignal<T>()
		{
			return injectionBinder.Bind<T>().ToSingleton().CrossContext();
		}
	}
}
