/*
 * Counts down an entity's DelayFinishingPhase delay and removes the component once less than the
 * phase cross duration remains, or at once during RenderSnappingIn. E.g. with a cross duration of
 * 0.3, a delay of 1.0 is removed once more than 0.7 of tick delta has passed.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public class DelayingFinishingPhaseSystem : Hex4System
	{
		public DelayingFinishingPhaseSystem()
		{
		}

		[Inject]
		public ITimeTicker timeTicker { get; set; }

		[Inject]
		public ISettings settings { get; set; }

		[Inject]
		public IGamePhases phases { get; set; }

		protected override int[] GetTypeIds()
		{
			return new int[] {
				CId.DelayFinishingPhase
			};
		}		

		protected override void Process(Entity item)
		{
			if (phases.currentType == PhaseType.RenderSnappingIn)
			{
				item.RemoveComponent(CId.DelayFinishingPhase);
				return;
			}

			Delay delay = item.GetComponent<Delay>(CId.DelayFinishingPhase);
			delay.delay -= timeTicker.delta;

			if (delay.delay < settings.phaseCrossDuration)
			{
				item.RemoveComponent(CId.DelayFinishingPhase);
			}
		}
		
	}
}
