/*
 * Clears the shared cream-spreading flag whenever a cream item that carries Damage is processed.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public class StopCreamSpreadingSystem : Hex4System
	{
		[Inject]
		public ICreamSpread viralSpread { get; set; }
		
		protected override int[] GetTypeIds()
		{
			return new int[] { CId.Cream, CId.Damage };
		}
		
		protected override void Process(Entity item)
		{		
			viralSpread.isSpreading = false;
		}
	}
}
