/*
 * Plays back a timed merge sequence on an entity. Elapsed time accumulates in its DelayedMerging
 * component, and each step whose time has been reached is applied in order. Several steps can
 * apply in one tick. Each step re-initializes the entity as the step's type at its board position
 * and queues an Appear event. When no step remains, the DelayedMerging component is removed.
 */
using Entitas;

namespace Alsanor.Hex4
{
	internal class DelayedMergingSystem : Hex4System
	{
		public DelayedMergingSystem()
		{
		}
		
		[Inject]
		public ITimeTicker timeTicker { get; set; }

		[Inject]
		public InitItemSignal initItem { get; set; }

        [Inject]
        public IAudioService audioService { get; set; }
		
		protected override int[] GetTypeIds()
		{
			return new int[] {
				CId.DelayedMerging
			};
		}		
		
		protected override void Process(Entity item)
		{
			DelayedMerging delayedMerging = item.GetComponent<DelayedMerging>(CId.DelayedMerging);
			MergeStep step = delayedMerging.currentStep;
			delayedMerging.currentTime += timeTicker.delta;

			// The loop stops at the first step still in the future, so a tick that covers several
			// step times applies all of them.
			while (step != null)
			{
				if (delayedMerging.currentTime >= step.time)
				{
					BoardPosition boardPosition = item.GetComponent<BoardPosition>(CId.BoardPosition);
					// The marker is recorded before initItem runs and added back after, so
					// Companion_Skill_Add survives re-initialization.
					bool skillSetting = false;

					if(item.HasComponent(CId.Companion_Skill_Add))
					{
						skillSetting = true;
					}
					initItem.Dispatch(item, step.typeId, boardPosition.index, new InitItemOptionsVO { initFromLevelData = false });
					if(skillSetting)
					{
						skillSetting = false;
						item.AddComponent(CId.Companion_Skill_Add);
					}

					ItemEvents events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
					ItemEvents.Event evt = new ItemEvents.Event { id = ItemEventId.Appear };
					events.events.Add(evt);

					// A step of type "o" also marks the entity for recycling right after its
					// Appear event.
					if (step.typeId == "o")
					{
						item.AddComponent(CId.Recycle);
					}
					else
					{
					}

					step = delayedMerging.AdvanceToNextStep();
				}
				else
				{
					break;
				}
			}
			if (step == null)
			{
				item.RemoveComponent(CId.DelayedMerging);
			}
		}
		
	}
}
