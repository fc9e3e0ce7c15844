using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Hands the level models of this context to LevelModelInstance; RemoveGame undoes it.
    /// </summary>
    public class InjectLevelModel : Command
    {
        public override void Execute()
        {
            injectionBinder.injector.Inject(Prineza.LevelModelInstance.Instance);
            Prineza.LevelModelInstance.Instance.OnInjected();
        }
    }
}
