/*
 * Updates a pipe from direction options: an Update event with "fromeDir" sets the pipe named from
 * both directions, and a Pipe_Move event with that key plays the pipe's animation.
 */
using UnityEngine;

using Spine;

namespace Alsanor.Hex4
{
	public class UpdatePipeEffectView : ComponentEventReceiverBase
	{
		public PipeView pipeView;

		public override float OnEvent (ItemEvents.Event itemEvent)
		{
			if(itemEvent.id == ItemEventId.Update
			   && itemEvent.options.ContainsKey("fromeDir") )
			{
                object fromDir = 0;
                object toDir = 0;
                
                itemEvent.options.TryGetValue("fromeDir", out fromDir);
                itemEvent.options.TryGetValue("toDir", out toDir);
                
                // The name is built from the boxed values' text; for example, 2 and 5 give
                // "pipe2_5", and a missing "toDir" stays 0.
                pipeView.SetPipe("pipe" + fromDir + "_" + toDir);
			}
			else if(itemEvent.id == ItemEventId.Pipe_Move
			        && itemEvent.options.ContainsKey("fromeDir") )
			{
				pipeView.PlayAnimation();
			}
			return 0f;
		}
	}
}
