/*
 * Like UpdatePipeEffectView, sets the pipe name from both directions and plays the move animation.
 * On Update it also shows only the out-head whose index equals toDir.
 */
using UnityEngine;
using Spine;

namespace Alsanor.Hex4
{
	public class UpdatePipeOutHeadView : ComponentEventReceiverBase
	{
		public GameObject[] outHeads;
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
                
                
                for(int i=0; i<outHeads.Length; i++)
				{
					// toDir must be a boxed int; if "toDir" is missing it stays 0, so head 0 is
					// shown.
					if(i == (int)toDir)
					{
						outHeads[i].SetActive(true);
					}
					else
					{
						outHeads[i].SetActive(false);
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
		void Start()
		{
		}
	}
}
