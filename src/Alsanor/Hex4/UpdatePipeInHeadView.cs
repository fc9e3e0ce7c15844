/*
 * Like UpdatePipeEffectView, sets the pipe name from both directions and plays the move animation.
 * On Update it also shows only the in-head whose index equals fromDir.
 */
using UnityEngine;
using Spine;

namespace Alsanor.Hex4
{
	public class UpdatePipeInHeadView : ComponentEventReceiverBase
	{
		public GameObject[] inHeads;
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
                
                for(int i=0; i<inHeads.Length; i++)
				{
					// fromDir must be a boxed int; if it is outside inHeads, every head is hidden.
					if(i == (int)fromDir)
					{
						inHeads[i].SetActive(true);
					}
					else
					{
						inHeads[i].SetActive(false);
					}
				}
                pipeView.SetPipe("pipe" + fromDir + "_" + toDir);
			}
			else if(itemEvent.id == ItemEventId.Pipe_Move
			        && itemEvent.options.ContainsKey("fromeDir") )
			{
				pipeView.PlayAnimation();
			}
			return 0f;
		}
		
		void Start(){
		}
	}
}
