/*
 * A command that takes an injected level; its Execute method does no work.
 */
namespace Alsanor.Hex4
{
    public class CustomLevelCommand : strange.extensions.command.impl.Command
    {
        [Inject]
        public ILevel level { get; set; }

        public override void Execute()
        {
        
        }
    }
}
