/*
 * Handles activated color-sweep items. Each one hits every board index as collateral and counts
 * the cells whose Items-layer entity has an ItemColor. That count goes to the boss hit, and then
 * an Activated event is recorded. A stone bomb keeps its sweep component and only counts toward
 * objectives. Any other item is marked for destruction, objective registration, charge and
 * scoring, then removed and dissolved.
 */
using Entitas;
using calmefen.Base;

namespace Alsanor.Hex4
{
	public class ColorSweepingSystem : ColorHandlingSystem
	{
		const float DELAY = 0.8f;

		[Inject]
		public IColorSweeps colorSweeps { get; set; }
		[Inject]
		public IPassiveSkillDataPerRound_Game passiveSkillDataPerRound_Game { get; set; }

		[Inject]
		public DissolveItemHelper dissolveItem { get; set; }
		[Inject]
		public HitCollateralHelper hitCollateral { get; set; }
		[Inject]
		public HitBossHelper hitBoss { get; set; }
		[Inject]
		public RemoveAndScoreItemHelper removeAndScoreItem { get; set; }

		[Inject]
		public IItemHelper itemHelper { get; set; }

		[Inject]
		public IObjectives objectives { get; set; }

		public ColorSweepingSystem()
		{
		}

		protected override int[] GetTypeIds()
		{
			return new int[] {
				CId.BoardPosition,
				CId.ColorSweeping,
				CId.Activated
			};
		}		

		protected override void Process(Entity item)
		{
            ModelInstance.Instance.audioService.Play(AudioId.DoubleRainbow, 0.26f, true);

			// The sweep component is taken off before the board is hit; the stone-bomb branch
			// below puts it back.
			item.RemoveComponent(CId.ColorSweeping);

			// col counts cells holding a colored item, e.g. 40 indices with 35 colored gems gives
			// col = 35, which hitBoss receives as its count.
			int col = 0;
			foreach (int index in board.allIndices)
			{
				hitCollateral.Execute(index);

				// This is read after the collateral hit on the same index, so the count sees the
				// cell as that hit left it.
				Entity item1 = board.GetItemAt(LayerId.Items, index);
				if (item1.HasComponent(CId.ItemColor))
				{
					col++;
				}
			}
			hitBoss.Execute(board.allIndices, col, false);

			AddItemEvent(item, ItemEventId.Activated);

			// Either destroys the activated super gem or keeps it as a stone bomb.
			if (itemHelper.IsStoneBomb(item))
			{
				// Re-adding ColorSweeping while dropping Activated leaves the stone bomb able to
				// sweep again, and the early return skips destruction and scoring.
				item.EnsureComponent(CId.ColorSweeping);
				item.RemoveComponent(CId.Activated);

				ItemType tp = item.GetComponent<ItemType>(CId.ItemType);
				objectives.AddType(tp.id, 1);
				return;
			}

			item.EnsureComponent<Damage>(CId.Damage).destroy = true;

			RegisterObjective reg = item.EnsureComponent<RegisterObjective>(CId.RegisterObjective);
			reg.amount = 1;

			item.EnsureComponent(CId.Charge);
			item.EnsureComponent<ToBeScored>(CId.ToBeScored);

			// The view is kept and no replacement item is spawned; dissolveItem then runs on the
			// same entity.
			removeAndScoreItem.Execute(item, new RemoveAndScoreItemHelper.Options
			{
				removeView = false,
				spawnItem = false
			});
			dissolveItem.Execute(item);
		}

		private ItemEvents.Event AddItemEvent(Entity item, ItemEventId id, float delay = 0f)
		{
			ItemEvents events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
			ItemEvents.Event evt = new ItemEvents.Event { id = id };
			evt.delay = delay;
			events.events.Add(evt);
			return evt;
		}
	}
}
