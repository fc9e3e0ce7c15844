/*
 * Runs each queued TE command until HasNextTE reports none left, and only then has the objectives
 * count one-move clears.
 */
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public class TurnEndCommand : Command
	{
        [Inject] public ICommandQueue commandQueue { get; set; }
        [Inject] public IObjectives objectives { get; set; }
        
        public override void Execute()
        {
            while(commandQueue.HasNextTE())
            {
                commandQueue.ExecuteNextTE();
            }

            objectives.CountOneMoveClear ();
        }
	}
}
