/*
 * Applies a hit to the boss from a set of hit cells. The walk stops at the first cell whose
 * Items-layer entity is HittableBoss, adding BossDamage with the given amount, a random hit sound
 * and possibly a stun. Cells holding a HittableTreasureBox instead give the first TreasureBox on
 * the board one damage, and the walk continues.
 */
using System.Collections.Generic;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public class HitBossHelper
	{
		[Inject] public IBoard board { get; set; }
		[Inject] public IBoss boss { get; set; }

		private static AudioId[] _bossHitAudio = { AudioId.BossHit1, AudioId.BossHit2, AudioId.BossHit3};

		public void Execute(IList<int> indices, int damage, bool stun, float delayTime = 0)
		{
			foreach (var index in indices)
			{
				Entitas.Entity itemEntity = board.GetItemAt(LayerId.Items, index);
				if (itemEntity.HasComponent(CId.HittableBoss))
				{
					BossDamage bossDamage = itemEntity.AddComponent<BossDamage>(CId.BossDamage);
					bossDamage.amount = damage;
					PlaySound playSound = itemEntity.EnsureComponent<PlaySound>(CId.PlaySound);
					playSound.audioId = _bossHitAudio[ SeededRandom.NextInt(_bossHitAudio.Length)];
					// The sound waits for the item's base event delay when one is present, so it
					// plays with the item's animation.
					if (itemEntity.HasComponent(CId.ItemEventsBaseDelay)) {
						playSound.delay = itemEntity.GetComponent<Delay>(CId.ItemEventsBaseDelay).delay;
                    }
					// The stun uses OR, so an existing stun persists; the stun hit counter resets
					// only when the boss ends up not stunned.
					boss.isStunned |= stun;
					if (!boss.isStunned) {
						boss.hitNumInStunned = 0;
					}
					// Stopping here damages the boss at most once per call, even if several
					// indices lie on it.
					break;
                }
				else if (itemEntity.HasComponent(CId.HittableTreasureBox))
				{
					List<int> indices2 =  board.FindFixedItemListWithComponent(LayerId.Items, CId.TreasureBox);
					if (indices2.Count > 0)
					{
						Entitas.Entity itemEntity2 = board.GetItemAt(LayerId.Items, indices2[0]);
						// A box that already has pending BossDamage is skipped, so several
						// treasure hits in one call add only one damage; the sound goes on the hit
						// cell's entity.
						if (!itemEntity2.HasComponent(CId.BossDamage)) {
							BossDamage bossDamage = itemEntity2.AddComponent<BossDamage>(CId.BossDamage);
							bossDamage.amount = 1;
							PlaySound playSound = itemEntity.EnsureComponent<PlaySound>(CId.PlaySound);
							playSound.audioId = _bossHitAudio[ SeededRandom.NextInt(_bossHitAudio.Length)];
						}
                    }
				}
			}
		}
	}
}
