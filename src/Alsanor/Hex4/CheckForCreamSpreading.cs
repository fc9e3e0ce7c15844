/*
 * Scans board cells for cream items and cream factories, skipping cells where destroying is
 * stopped and stopping at the first plain cream item. Plain cream starts spreading and resets the
 * move counter. With only factories, a counter of 0 just rises to 1, and the next check starts
 * spreading.
 */
using strange.extensions.command.impl;
using Alsanor.Hex4;
using Entitas;

namespace Alsanor.Hex4
{
	public class CheckForCreamSpreading : Command
	{
		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public ICreamSpread viralSpread { get; set; }

		[Inject]
		public IItemHelper itemHelper{ get; set; }

		public override void Execute()
		{
			bool hasCreamItem = false;
			bool hasCreamFactory = false;
			for(int i=0; i < board.count; i++)
			{
				if(itemHelper.IsStopDestroying(i))
					continue;
                Entity item = board.GetItemAt(LayerId.Items, i);
				if(item.HasComponent(CId.Cream))
				{
					if(item.HasComponent(CId.Factory))
					{
						hasCreamFactory = true;
					}
					else
					{
						hasCreamItem = true;
					}
				}

				if(hasCreamItem)
					break;
			}

			bool startSpread = hasCreamItem || (hasCreamFactory && viralSpread.movesWithoutSpread > 0);
			if(startSpread)
			{
				viralSpread.isSpreading = true;
				viralSpread.movesWithoutSpread = 0;
			}
			else if(hasCreamFactory)
			{
				viralSpread.movesWithoutSpread++;
			}
		}
	}
}
