/*
 * Execute is empty, so running this command binds no mediators.
 */
using strange.extensions.command.impl;
using Alsanor.Strange.Mediators;


namespace Alsanor.Hex4
{
    public class BindGameMediators : Command
    {
        public override void Execute()
        {
        }
    }
}
