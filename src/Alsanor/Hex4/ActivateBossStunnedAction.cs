/*
 * Plays the boss's counterattack while it is stunned. It acts only when the boss is stunned,
 * stunned_attack_amount is positive, the stun hit count falls on the interval schedule, and the
 * named spawning set exists with items. When all of these hold, it throws up to amount question
 * boxes at distinct random cells, tags each with the spawn set name and enters the BossAction
 * phase. Otherwise it prepares the next move.
 */
using Entitas;
using System.Collections.Generic;
using strange.extensions.command.impl;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    public class ActivateBossStunnedAction : Command
    {
        [Inject] public int hitNumInStunned { get; set;}
        [Inject] public IGamePhases phases { get; set; }
        [Inject] public MoveItemToSignal moveItemTo { get; set; }
        [Inject] public IEntityCache entityCache { get; set; }
        [Inject] public ILevel level { get; set; }
        [Inject] public IItemFactory itemFactory { get; set; }
        [Inject] public IBoard board { get; set; }
        [Inject] public ResetItemSignal resetItem { get; set; }
        [Inject] public PrepareNextMoveSignal prepareNextMove { get; set; }
        [Inject] public IBoss boss { get; set; }
        [Inject] public ISettings settings { get; set; }
        [Inject] public IGameConfig gameConfig { get; set; }

        private const float DURATION = 0.8f;


        public override void Execute() {
            if (!boss.isStunned)
            {
                prepareNextMove.Dispatch();
                return;
            }

            BossData currentBoss = boss.currentBossData;
            // A zero or negative attack amount turns the stunned turn into a plain next move.
            if (currentBoss.stunned_attack_amount <= 0) {
                prepareNextMove.Dispatch();
                return;
            }
            int amount = currentBoss.stunned_attack_amount;
            // Adding one turns the configured gap into a period: a configured interval of 2 gives
            // 3, so attacks fire on stun hits 1, 4, 7 and so on, while 0 fires on every hit.
            int interval = currentBoss.stunned_attack_interval + 1;
            string spawnSetName = currentBoss.stunned_attack_spawingset;    
            // The schedule reads the boss's own hitNumInStunned, so a count of 0 never fires.
            if (boss.hitNumInStunned == 1 ||
                boss.hitNumInStunned > 1 && (boss.hitNumInStunned - 1) % interval == 0) {
                GameConfig.SpawingSet spawingSet = gameConfig.GetSpawiningSet(spawnSetName);
                
                // A missing or empty spawning set falls through to the next move without throwing
                // anything.
                if (spawingSet != null && spawingSet.items.Count > 0) {
                    IList<int> potentialTargets = FindPotentialTargets();
                    float itemSpawnDelay = 0;
                    for (int i = 0; i < amount; i++)
                    {
                        // Running out of targets ends the throws early, but the phase below is
                        // still entered, even when no box was thrown.
                        if (potentialTargets.Count == 0)
                        {
                            break;
                        }
                        int listindex = UnityEngine.Random.Range(0, potentialTargets.Count);
                        int targetToken = potentialTargets[listindex];
                        potentialTargets.RemoveAt(listindex);

                        int sourceToken = board.FindFirstItemIndexWithComponent(LayerId.Items, CId.Boss);
                        // Stunned throws always replace the target's Items-layer entity.
                        LayerId layerId = LayerId.Items;
                        Entity bossItem = board.GetItemAt(LayerId.Items, sourceToken);
                        ItemEvents bossItemEvents = bossItem.EnsureComponent<ItemEvents>(CId.ItemEvents);
                        ItemEvents.Event eventTriggered = new ItemEvents.Event { id = ItemEventId.Triggered };
                        bossItemEvents.events.Add(eventTriggered);
                        ColorId itemColor = board.GetItemAt(LayerId.Items, targetToken).GetComponent<ItemColor>(CId.ItemColor).id;

                        Entity target = board.GetItemAt(layerId, targetToken);
                        resetItem.Dispatch(target);
                        board.RemoveItem(layerId, targetToken);
                        // Each throw is a question box with 1 hitpoint, coloured like the item it
                        // replaces.
                        Entity item = InitItems("a", sourceToken, targetToken, 1, itemColor);
                        moveItemTo.Dispatch(item, targetToken, DURATION, false);
                        Moving moving = item.GetComponent<Moving>(CId.Moving);
                        moving.delay = itemSpawnDelay;
                        moving.equation = Equations.SineEaseOut;
                        ItemEvents itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
                        ItemEvents.Event eventThrow = new ItemEvents.Event { id = ItemEventId.Throw, delay = itemSpawnDelay };
                        itemEvents.events.Add(eventThrow);

                        // Delays accumulate per box, so the boxes leave the boss one after
                        // another.
                        itemSpawnDelay += settings.bossItemSpawnDelay;

                        // The box records which spawning set it belongs to.
                        SpawnSet ss = item.EnsureComponent<SpawnSet>(CId.SpawnSet);
                        ss.spawnSetName = spawnSetName;
                    }
					phases.Enter(PhaseType.BossAction);
					return;
				}
			} 
			prepareNextMove.Dispatch();
        }

        private static GameConfig.SpawingItem GetSpawningItem(GameConfig.SpawingSet spawningSet)
        {
            int lastAccumulatedrobability = spawningSet.items[spawningSet.items.Count - 1].accumulatedProbability;
            int ranNum = SeededRandom.NextInt(lastAccumulatedrobability);
            GameConfig.SpawingItem spawingItem = null;
            foreach (GameConfig.SpawingItem item in spawningSet.items)
            {
                if (ranNum < item.accumulatedProbability) {
                    spawingItem = item;
                    break;
                }
            }
            return spawingItem;
        }

        private static AttackData ChooseRandomAttack(BossData currentBoss) {
            int[] weightVault = new int[currentBoss.attacks.Count];
            int accumulatedWeight = 0;
            for (int i = 0; i < currentBoss.attacks.Count; i++) {
                accumulatedWeight += currentBoss.attacks[i].probability;
                weightVault[i] = accumulatedWeight;
            }

            int seed = UnityEngine.Random.Range(0, accumulatedWeight);
            for (int i = 0; i < currentBoss.attacks.Count; i++) {
                if (seed < weightVault[i]) {
                    return currentBoss.attacks[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Only the type code a is handled; any other code returns a bare new entity.
        /// </summary>
        private Entity InitItems (string type, int sourceIndex, int targetIndex, int hitpoints, ColorId colorId) {
			Entity item = entityCache.CreateEntity();
			switch (type) {
                case "a":
                    itemFactory.InitQuestionBox(item, sourceIndex, colorId);
                break;
			}
			return item;
		}

		/// <summary>
		/// Filters targets the same way as ActivateBossAction: cells marked TargetableByBoss whose
		/// stack has no SwapBlocking or PreventBossTargeting entity, walked backwards so removals
		/// keep pending indices valid.
		/// </summary>
		private IList<int> FindPotentialTargets()
		{
			var indices = board.FindItemIndicesWithComponent(LayerId.Items, CId.TargetableByBoss);
			for (int i = indices.Count - 1; i >= 0; i--) {
				IList<Entity> items = board.GetItemsAt(indices[i]);
				for (int j = 0; j < items.Count; j++) {
					if (items[j].HasComponent (CId.SwapBlocking) || items[j].HasComponent(CId.PreventBossTargeting)) {
						indices.RemoveAt (i);
						break;
					}
				}
			}
			return indices;
		}
    }
}
