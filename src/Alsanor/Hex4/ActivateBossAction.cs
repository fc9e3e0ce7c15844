/*
 * Plays one boss turn. A stunned boss skips straight to the next move; otherwise an attack is
 * chosen, either by attackIndex or by weighted random draw. The attack's ammo is thrown at random
 * cells taken from the FindPotentialTargets list, and each cell is drawn at most once. For each
 * shot, the target is reset and removed, an item built by InitItems at the boss cell is sent to
 * the target after a staggered delay, and Triggered and Throw events are queued. Any throw enters
 * the BossAction phase; no throw prepares the next move.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Entitas;
using strange.extensions.command.impl;
using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Utils;
using Object = UnityEngine.Object;

namespace Alsanor.Hex4
{
	public class ActivateBossAction : Command
	{
		[Inject] public int attackIndex { get; set; }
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

		private const float DURATION = 0.8f;

		public override void Execute()
		{
			if (boss.isStunned)
			{
				prepareNextMove.Dispatch();
				return;
			}
			BossData currentBoss = boss.currentBossData;

			int actionCount = 0;
			IList<int> potentialTargets = FindPotentialTargets();
			AttackData attack;
			if (attackIndex > -1)
			{
				// A non-negative attackIndex is wrapped with modulo, so index 5 against three
				// attacks picks attacks[2].
				attack = currentBoss.attacks[attackIndex % currentBoss.attacks.Count];
			}
			else
			{
				attack = ChooseRandomAttack(currentBoss);
			}
			// The delay keeps growing across every ammo entry, so with a spawn delay of 0.1 the
			// third shot overall waits 0.2.
			float itemSpawnDelay = 0;
			for (int j = 0; j < attack.ammo.Count; j++)
			{
				AmmoData ammoData = attack.ammo[j];
				for (int i = 0; i < ammoData.amount; i++)
				{
					// Once targets run out, the inner loop stops and each later ammo entry stops
					// at once too, so the attack just throws fewer items.
					if (potentialTargets.Count == 0)
					{
						break;
					}
	
					int itemListindex = UnityEngine.Random.Range(0, potentialTargets.Count);
					int targetToken = potentialTargets[itemListindex];
					// Removing the drawn cell keeps every shot in this turn on a distinct cell.
					potentialTargets.RemoveAt(itemListindex);
					actionCount++;
					int sourceToken = board.FindFirstItemIndexWithComponent(LayerId.Items, CId.Boss);
					LayerId layerId = ammoData.layer;
					Entity bossItem = board.GetItemAt(LayerId.Items, sourceToken);
					ItemEvents bossItemEvents = bossItem.EnsureComponent<ItemEvents>(CId.ItemEvents);
					ItemEvents.Event eventTriggered = new ItemEvents.Event{id = ItemEventId.Triggered};
					bossItemEvents.events.Add(eventTriggered);
					// The colour is read from the Items layer before anything is removed, even
					// when the ammo targets another layer; only the Q type uses it.
					ColorId itemColor = board.GetItemAt(LayerId.Items, targetToken).GetComponent<ItemColor>(CId.ItemColor).id;
					Entity target = board.GetItemAt(layerId, targetToken);
					resetItem.Dispatch(target);
					board.RemoveItem(layerId, targetToken);
					Entity item = InitItems(ammoData.type, sourceToken, targetToken, ammoData.hitpoints, itemColor);
					moveItemTo.Dispatch(item, targetToken, DURATION, false);
					// Moving is read straight after the move dispatch and its delay overwritten,
					// so each projectile waits its turn and then flies with a sine ease-out.
					Moving moving = item.GetComponent<Moving>(CId.Moving);
					moving.delay = itemSpawnDelay;
					moving.equation = Equations.SineEaseOut;
					ItemEvents itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
					ItemEvents.Event eventThrow = new ItemEvents.Event {id = ItemEventId.Throw, delay = itemSpawnDelay};
					itemEvents.events.Add(eventThrow);
					itemSpawnDelay += settings.bossItemSpawnDelay;
				}
			}
			if (actionCount > 0)
			{
				phases.Enter(PhaseType.BossAction);
			}
			else
			{
				prepareNextMove.Dispatch();
			}
		}

		/// <summary>
		/// Builds cumulative weights and draws one integer below the total: probabilities 2, 3, 5
		/// give 2, 5, 10, and a draw of 4 selects attacks[1]. If the weights sum to zero, no entry
		/// qualifies and null is returned.
		/// </summary>
		private static AttackData ChooseRandomAttack(BossData currentBoss)
		{
			int[] weightVault = new int[currentBoss.attacks.Count];
			int accumulatedWeight = 0;
			for (int i = 0; i < currentBoss.attacks.Count; i++) {
				accumulatedWeight += currentBoss.attacks[i].probability;
				weightVault[i] = accumulatedWeight;
			}

			int seed = Random.Range(0, accumulatedWeight);
			for (int i = 0; i < currentBoss.attacks.Count; i++) {
				if (seed < weightVault[i])
				{
					return currentBoss.attacks[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Creates an entity at the boss cell and initialises it by the ammo type code; a code
		/// matching no case returns the entity uninitialised.
		/// </summary>
		private Entity InitItems(string type, int sourceIndex, int targetIndex, int hitpoints, ColorId colorId)
		{
			Entity item = entityCache.CreateEntity();
			switch (type)
			{
				case "=":
					itemFactory.InitLayeredItem(item, sourceIndex, false, hitpoints);
					break;
				case "d":
					itemFactory.InitDirtGem(item, sourceIndex, false, hitpoints);
					break;
				case "V":
					itemFactory.InitCreamItem(item, sourceIndex);
					break;
				case "W":
					itemFactory.InitCreamFactoryItem(item, sourceIndex);
					break;
				case "#":
					itemFactory.InitCagedCover(item, sourceIndex, false, hitpoints);
					break;
				case "J":
					itemFactory.InitTapeCover(item, sourceIndex, false, hitpoints);
					break;
				case "C":
					itemFactory.InitCreatorFields(item, sourceIndex, false, hitpoints);
					// Besides building the thrown item, this case resets the target's Items-layer
					// entity and replaces it with a new window gem at the target cell.
					Entity targetItem = board.GetItemAt(LayerId.Items, targetIndex);
					resetItem.Dispatch(targetItem);
					board.RemoveItem(LayerId.Items, targetIndex);
					Entity windowGem = entityCache.CreateEntity();
					itemFactory.InitWindowGem(windowGem, targetIndex);
					board.SetItemAt(LayerId.Items, windowGem, targetIndex);
					break;
				case "i":
					itemFactory.InitIcanItem(item, sourceIndex, false, hitpoints);
					break;
				case "Q":
					itemFactory.InitQuestionGem(item, sourceIndex, colorId);
					break;
			}
			return item;
		}

		/// <summary>
		/// Starts from Items-layer cells marked TargetableByBoss and drops any cell where some
		/// entity in its stack has SwapBlocking or PreventBossTargeting. Walking backwards keeps
		/// RemoveAt from shifting cells not yet checked.
		/// </summary>
		private IList<int> FindPotentialTargets()
		{
			var indices = board.FindItemIndicesWithComponent(LayerId.Items, CId.TargetableByBoss);
			for (int i = indices.Count - 1; i >= 0; i--)
			{
				IList<Entity> items = board.GetItemsAt(indices[i]);
				for (int j = 0; j < items.Count; j++)
				{
					if (items[j].HasComponent(CId.SwapBlocking) || items[j].HasComponent(CId.PreventBossTargeting))
					{
						indices.RemoveAt(i);
						break;
					}
				}
			}
			return indices;
		}
	}
}
