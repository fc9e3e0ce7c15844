/*
 * Processes entities carrying the Converted component: Process reads each one's ConverterType
 * component and makes no other change to the entity or the board.
 */
using Entitas;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class ConverterSystem: Hex4System
	{
		public ConverterSystem ()
		{
		}
		[Inject]
		public IItemFactory itemFactory { get; set; }
		[Inject]
		public IColors colors { get; set; }
		[Inject]
		public ITimeTicker timeTicker { get; set; }
		
		protected override int[] GetTypeIds ()
		{
			return new int[] {
				CId.Converted
			};
		}
		
		protected override void Process (Entity item)
		{
			
				ConverterType converterType = item.GetComponent <ConverterType> (CId.ConverterType);
		}
	}
}
