/*
 * Consumes each ToRotate request on a Rotating item. If the item is rotating and the last action
 * was a swap, its direction (one of six values) changes and a Rotate event carries the new value.
 * Otherwise the request is dropped without turning.
 */
using System.Collections.Generic;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	class RotateSystem : Hex4System
	{

		[Inject]
		public ISettings settings{ get; set; }

		[Inject]
		public IRound round { get; set; }

		public RotateSystem ()
		{
		}

		protected override int[] GetTypeIds() {
			return new int[] { CId.Rotating, CId.ToRotate };
		}

		protected override void Process(Entitas.Entity item) {
			var rotating = item.GetComponent<Rotating>(CId.Rotating);
			if (rotating.isRotating && round.lastActionType == LastActionType.Swap) {
				if(settings.rotateCannonRandomly) {
					// The current direction is taken out of the candidates, so the random pick
					// lands on a different one of the remaining five.
					List<int> directions = new List<int>{0,1,2,3,4,5};
					directions.Remove(rotating.direction);
					rotating.direction = directions[SeededRandom.NextInt(5)];
				} else {
					// The direction advances by one and wraps from 5 back to 0.
					rotating.direction++;
					if (rotating.direction > 5) {
						rotating.direction = 0;
					}
				}
				var itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
				
				ItemEvents.Event rot = new ItemEvents.Event() { id = ItemEventId.Rotate };
				rot.options["direction"] = rotating.direction;
				itemEvents.events.Add(rot);
			}
			item.RemoveComponent(CId.ToRotate);
		}
	}
}
