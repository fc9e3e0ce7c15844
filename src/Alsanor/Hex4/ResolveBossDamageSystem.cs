/*
 * Applies queued BossDamage either to the current boss or to a treasure box. For a boss hit, it
 * queues a hit event and a HitpointsChanged event on the boss entity, scores the damage there, and
 * records it in the objectives and passive-skill data. Remaining hitpoints are the level's boss
 * win condition minus the damage counted so far. For a treasure box, it lowers the blood count and
 * reports the change in level bands. When either target reaches zero, its tiles are marked
 * DeadBoss for RemoveDeadBossSystem and a delayed sound is queued.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class ResolveBossDamageSystem : Hex4System
	{
		public ResolveBossDamageSystem ()
		{
		}

		[Inject]
		public IBoard board { get; set; }
		[Inject]
		public IBoss boss { get; set; }
		[Inject]
		public IObjectives objectives { get; set; }
		[Inject]
		public ILevel level { get; set; }
		[Inject]
		public IRound round { get; set; }
		[Inject]
		public IPassiveSkillDataPerRound_Game passiveSkillDatePerRound { get; set; }
		[Inject]
		public IPassiveSkillDataPerRound passiveSkillData { get; set; }
		[Inject]
		public ISettings settings { get; set; }
		[Inject]
		public IUIState uiState { get; set; }
		
		protected override int[] GetTypeIds()
		{
			return new int[] { CId.BossDamage };
		}
		
		protected override void Process(Entitas.Entity item)
		{
			int boardDamage = item.GetComponent<BossDamage>(CId.BossDamage).amount;

			// hittable "HittableBoss" or "HittableTreasureBox"
			if (item.HasComponent(CId.HittableBoss)) {
				// Damage is discarded when no boss is current. HittableBoss is checked before
				// HittableTreasureBox, so an item with both markers is treated as a boss tile.
				if (boss.currentBoss != null) {
					// visual explosion on boss
					AddItemEventExplosion(boss.currentBoss, item, Vector3.zero);
					
					// damage on boss state
					ToBeScored toBeScored = boss.currentBoss.AddComponent<ToBeScored>(CId.ToBeScored);
					// ScoreItemSystem reads this amount as a multiplier clamped between 1 and 2,
					// provided the boss entity also has a ScoringValue.
					toBeScored.amount = boardDamage;
					
					// from PassiveSkillsCalculator.Boss()
					int count = 0;
					// A missing Boss win condition leaves count at 0.
					level.typeWinningConditions.TryGetValue(ItemTypeId.Boss, out count);
					int hitpointsStart =  count + round.GetExtraWinningCondition(ItemTypeId.Boss);
					// This is read before the AddType calls below. For example, with a start of
					// 100, 30 already counted and 12 damage, leftHitpointsStart is 70 and
					// hitpoints becomes 58.
					int leftHitpointsStart = hitpointsStart - objectives.GetTypeCount(ItemTypeId.Boss);
					objectives.AddType(ItemTypeId.Boss, boardDamage); //boss.hitpoints down
					objectives.AddType(ItemTypeId.BossHit, 1); // bosshit --
					passiveSkillData.UpdateBoss(objectives, boardDamage);
					// This is read after UpdateBoss, so any change UpdateBoss makes to the Boss
					// count is included.
					int hitpoints = hitpointsStart - objectives.GetTypeCount(ItemTypeId.Boss);

					// from SystemCalculator.AddItemEventDamage()
					var updateEvent = AddItemEventDamage(boss.currentBoss, item, hitpoints, leftHitpointsStart);
					passiveSkillDatePerRound.UpdateBoss(boss, updateEvent, objectives, boardDamage);

					// Zero or negative remaining hitpoints ends the boss.
					if (hitpoints <= 0) {
						// from BossSystem.CleanUp()
						CleanUpBoss(item, boss.currentBoss);
					}
				}
			} else if (item.HasComponent(CId.HittableTreasureBox)) {
				TreasureBlood blood = item.GetComponent<TreasureBlood>(CId.TreasureBox);
				// Integer division gives the blood per band. For example, a treasureBlood of 300
				// over 3 levels gives 100 per band, so a count of 250 hit for 60 moves from band 2
				// to band 1.
				int spoilsToBeGiven = settings.treasureBlood / settings.treasureLevels;
				int oldLevel = blood.count / spoilsToBeGiven; // must be before damage
				blood.count -= boardDamage;
				int newLevel = blood.count / spoilsToBeGiven;
				if (blood.count <= 0) {
					CleanUpTreasureBox(item);
				}
				
				// Bands rather than blood are reported as hitpoints. The event is queued even
				// after cleanup has stripped the box components.
				AddTreasureBoxEventDamage(item, newLevel, oldLevel);
			}

			item.RemoveComponent(CId.BossDamage);
		}

		// from SystemCalculator.AddItemEventDamage()
		private ItemEvents.Event AddItemEventDamage(Entitas.Entity item, Entitas.Entity delayItem, int hitpoints, int hitpointsStart) {
			var comp = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
			ItemEvents.Event evt = new ItemEvents.Event() { id = ItemEventId.HitpointsChanged };
			evt.options["hitpointsStart"] = hitpointsStart;
			evt.options["hitpoints"] = hitpoints;
			evt.options["stunned"] = boss.isStunned;
			evt.AddBaseDelay(delayItem);
			comp.events.Add(evt);
			return evt;
		}

		private ItemEvents.Event AddTreasureBoxEventDamage(Entitas.Entity item, int hitpoints, int hitpointsStart) {
			var comp = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
			ItemEvents.Event evt = new ItemEvents.Event() { id = ItemEventId.HitpointsChanged };
			evt.options["hitpointsStart"] = hitpointsStart;
			evt.options["hitpoints"] = hitpoints;
			comp.events.Add(evt);
			return evt;
		}

		// Boss Explosion visualization
		private void AddItemEventExplosion(Entitas.Entity item, Entitas.Entity delayItem, Vector3 offset) {
			var comp = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
			ItemEvents.Event evt = new ItemEvents.Event() { id = ItemEventId.Hit };
			evt.options["offset"] = offset;
			evt.AddBaseDelay(delayItem);
			comp.events.Add(evt);
		}

		// from CleanUpSystem.CleanUpTreasureBox(item)
		private void CleanUpTreasureBox(Entitas.Entity item) {
			// The sound sits on the damaged tile and waits for its base delay, when present, plus
			// 1.2 seconds. PlaySoundSystem counts this down.
			var playSound = item.EnsureComponent<PlaySound>(CId.PlaySound);
			if (item.HasComponent(CId.ItemEventsBaseDelay)) {
				playSound.delay = item.GetComponent<Delay>(CId.ItemEventsBaseDelay).delay;
			}
			playSound.delay += 1.2f;

			// Every treasure-box tile on the Items layer is stripped and marked DeadBoss, not just
			// the tile that was hit.
			var entities = board.FindItemsWithComponent(LayerId.Items, CId.HittableTreasureBox);
			foreach (var e in entities) {
				e.RemoveComponent(CId.HittableTreasureBox);
				e.RemoveComponent(CId.TreasureBox);
				e.RemoveComponent(CId.TreasureBoxPivot);
				e.EnsureComponent(CId.DeadBoss);
			}
		}

		// from BossSystem.CleanUp(item, bossPivot)
		private void CleanUpBoss(Entitas.Entity item, Entitas.Entity bossPivot) {
			// currentBoss is cleared first, so any BossDamage processed after this is ignored.
			boss.currentBoss = null;
			// The sound goes on the boss entity but uses the damaged tile's base delay plus 1.2
			// seconds.
			var playSound = bossPivot.EnsureComponent<PlaySound>(CId.PlaySound);
			if (item.HasComponent(CId.ItemEventsBaseDelay)) {
				playSound.delay = item.GetComponent<Delay>(CId.ItemEventsBaseDelay).delay;
			}
			playSound.delay += 1.2f;

			var entities = board.FindItemsWithComponent(LayerId.Items, CId.HittableBoss);
			foreach (var e in entities) {
				e.RemoveComponent(CId.HittableBoss);
				e.RemoveComponent(CId.Boss);
				e.RemoveComponent(CId.BossPivot);
				e.EnsureComponent(CId.DeadBoss);
			}
		}
	}
}
