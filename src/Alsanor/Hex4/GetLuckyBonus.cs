/*
 * Command that receives a gold-bonus flag and the buff and dice-buff dictionaries through
 * injection.
 */
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public class GetLuckyBonus : Command
	{	
		public GetLuckyBonus ()
		{
		}


		[Inject]
		public bool isGoldBonus { get; set; }

		[Inject]
		public IBuffDic buffdic { get; set; }
		
		[Inject]
		public IDiceBuffDic diceBuffDic { get; set; }

		public override void Execute ()
		{
		}

	}
}
