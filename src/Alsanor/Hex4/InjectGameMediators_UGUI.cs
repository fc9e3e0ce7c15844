using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Injects the level mediators and registers them; RemoveGame removes and uninjects them.
    /// </summary>
    public class InjectGameMediators_UGUI : Command
    {
        public override void Execute()
        {
            injectionBinder.injector.Inject(GameMediator_UGUI.Instance);
            injectionBinder.injector.Inject(GamePauseMediator_UGUI.Instance);
            GameMediator_UGUI.Instance.OnRegister();
            GamePauseMediator_UGUI.Instance.OnRegister();
        }
    }
}
