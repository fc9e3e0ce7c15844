/*
 * Fires an activated cross-shooting item. It gathers board indices from rings 1 and 2 around the
 * item through the inherited CollectIndices, shoots them, and staggers their hit events from the
 * item's base delay. It then queues the item's own Activated event, sound and destruction. The
 * Activated event carries two diagonal directions plus any blocked directions the board reports
 * for them.
 */
using Entitas;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class CrossShootingSystem : ShootingSystem
	{
		public CrossShootingSystem()
		{
		}

        [Inject]
        public IPassiveSkillDataPerRound_Game passiveSkillDataPerRound_Game { get; set; }
		
		protected override int[] GetTypeIds()
		{
			return new int[] {
				CId.BoardPosition,
				CId.CrossShooting,
				CId.Activated
			};
		}		

		protected override void Process(Entity item)
		{
			item.RemoveComponent(CId.CrossShooting);
			
			int index = item.GetComponent<BoardPosition>(CId.BoardPosition).index;
			
			// Dictionary keys are unique, so collateral lists each index at most once even if both
			// rings reach it.
			Dictionary<int, int> hits = new Dictionary<int, int>();
			for (int ring = 1; ring < 3; ++ring)
			{
				CollectIndices(index, ring, hits);
			}
			
			List<int> collateral = new List<int>(hits.Keys);

			// Defaults to 0 without ItemEventsBaseDelay; otherwise the collateral delays, the
			// Activated event and the sound all start from that value.
			float baseDelay = 0;
			if(item.HasComponent(CId.ItemEventsBaseDelay))
			{
				baseDelay = item.GetComponent<Delay>(CId.ItemEventsBaseDelay).delay;
			}
			Shoot(index, collateral);
			this.animationHelper.AddItemEventDelay(index, collateral, this.settings.bulletAnimationDelay, baseDelay);
			
			// destroy item
			ItemEvents events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
			ItemEvents.Event evt = new ItemEvents.Event { id = ItemEventId.Activated };
			var directions = new int[] { BoardNeighbors.NORTH_WEST, BoardNeighbors.NORTH_EAST };
			evt.options["directions"] = directions;
			evt.delay = baseDelay;
			// Filled by the board for both diagonal directions and passed with the event next to
			// the directions themselves.
			List<int> ex_directions = new List<int>();
			board.AddBlockDirs(index, BoardNeighbors.NORTH_WEST, ex_directions);
			board.AddBlockDirs(index, BoardNeighbors.NORTH_EAST, ex_directions);
			evt.options["ex_direction"] = ex_directions;
			events.events.Add(evt);
			PlaySound playSound = item.AddComponent<PlaySound>(CId.PlaySound);
			playSound.audioId = AudioId.BulletStar;
			playSound.delay = baseDelay;

			item.EnsureComponent<Damage>(CId.Damage).destroy = true;

			// The companion flag is updated once for this activation, and removing the marker
			// keeps a later pass from updating it again.
			if(item.HasComponent(CId.Companion_Skill_Add))
            {
                this.passiveSkillDataPerRound_Game.UpdateCompanionFlag();
                item.RemoveComponent(CId.Companion_Skill_Add);
            }
		}
	}
}
