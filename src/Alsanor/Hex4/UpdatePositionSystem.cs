/*
 * Moves items toward their target cell on each tick. A Moving component first counts down its
 * delay. It then advances the elapsed time and eases the screen position from the start cell
 * toward the target using its equation. When the move finishes, the item snaps to the target, then
 * either takes the next move from its MovingQueue or drops Moving and may queue a bounce event.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public class UpdatePositionSystem : Hex4System
	{
		[Inject]
		public IBoard board { get; set; }
		
		[Inject]
		public ITimeTicker timeTicker { get; set; }
		
		protected override int[] GetTypeIds()
		{
			return new int[] { CId.Moving, CId.ScreenPosition };
		}
		
		protected override void Process(Entity item)
		{			
			Moving moving = item.GetComponent<Moving>(CId.Moving);
			moving.delay -= timeTicker.delta;
			
			ScreenPosition position = item.GetComponent<ScreenPosition>(CId.ScreenPosition);
			
			// While the delay is still positive, only the countdown advances. Time that overshoots
			// zero is not carried into elapsed. The early return also skips flagging
			// UpdateScreenPosition.
			if (moving.delay > 0) return;
			
			int targetIndex = moving.targetIndex;
			
			moving.elapsed += timeTicker.delta;
			
			float targetX = board.GetScreenX(board.GetGridX(targetIndex));
			float targetY = board.GetScreenY(board.GetGridY(targetIndex), board.GetGridX(targetIndex));
			
			bool finished = moving.elapsed >= moving.duration;
			
			if (!finished)
			{
				position.x = GetPos(board.GetScreenX(moving.startX), targetX, moving);
				position.y = GetPos(board.GetScreenY(moving.startY, moving.startX), targetY, moving);
			}
			else
			{
				position.x = targetX;
				position.y = targetY;
				
				if (item.HasComponent(CId.MovingQueue))
				{
					MovingQueue queue = item.GetComponent<MovingQueue>(CId.MovingQueue);
					// The queue is removed once it is empty, so the next finished move removes
					// Moving.
					item.ReplaceComponent(CId.Moving, queue.queue.Dequeue());
					if (queue.queue.Count == 0)
					{
						item.RemoveComponent(CId.MovingQueue);
					}
				}
				else
				{
					item.RemoveComponent(CId.Moving);
					if (item.HasComponent(CId.Bounce) && !item.HasComponent(CId.PreventBounce))
                    {
						ItemEvents events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
						ItemEvents.Event iEvent = new ItemEvents.Event { id = ItemEventId.Bounce };
						events.events.Add(iEvent);
						PlaySound sound = item.AddComponent<PlaySound>(CId.PlaySound);
						item.RemoveComponent(CId.Bounce);
					}
				}
			}
			item.EnsureComponent(CId.UpdateScreenPosition);
		}
		
		private float GetPos(float origin, float target, Moving movingItem)
		{
			float diff = target - origin;
			// The equation gets elapsed, duration, a start of 0 and the change diff. Its result is
			// an offset that is added to origin.
			float value = movingItem.equation(movingItem.elapsed, movingItem.duration, 0, diff);
			return origin + value;
		}
	}
}
