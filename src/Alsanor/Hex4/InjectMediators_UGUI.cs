using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Creates the app's UGUI mediators, fills their [Inject] members and registers their event
    /// handlers. GameInitMediator must be registered before InitialSyncData runs, which comes next
    /// in the sync init chain. The level's mediators are registered by InjectGameMediators_UGUI.
    /// An AIManager in the scene (the AI scene's auto-player) is injected too: it loads levels
    /// into this context's level list.
    /// </summary>
    public class InjectMediators_UGUI : Command
    {
        public override void Execute()
        {
            if (Hex4AI.AIManager.Instance != null)
            {
                injectionBinder.injector.Inject(Hex4AI.AIManager.Instance);
            }
            Register(new LoadingLevelMediator_UGUI());
            Register(new MapLevelStartMediator_UGUI());
            Register(new StartLevelMediator_UGUI());
            Register(new EnergyMediator_UGUI());
            Register(new BuyUsePropMediator_UGUI());
            Register(new RewardMediator_UGUI());
            Register(new GameInitMediator());
            Register(new UIAutoPopupMediator_UGUI());
            Register(new UIPreconditionMediator_UGUI());
            Register(new AchievementMediator_UGUI());
            Register(new TaskMediator_UGUI());
            Register(new AvatarMediator_UGUI());
            Register(new FriendMediator_UGUI());
            Register(new MailMediator_UGUI());
            Register(new NotificationPushMediator());
            Register(new VictoryMediator_UGUI());
            Register(new DefeatMediator_UGUI());
            Register(new EventMapMediator_UGUI());
            Register(new LevelEditorMediator_UGUI());
        }

        private void Register(IMediator_UGUI mediator)
        {
            injectionBinder.injector.Inject(mediator);
            mediator.OnRegister();
        }
    }
}
