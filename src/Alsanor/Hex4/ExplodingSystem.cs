/*
 * Resolves an activated exploding bomb. Process hits every layer at the bomb's cell and then walks
 * the index groups around it. A blocker in the first group shadows the three cells behind it, and
 * each other reached cell is hit as collateral, counted for the boss and given a staggered event
 * delay. It then starts a shake-and-rotate animation on the affected views and queues the
 * Activated event. Finally it either re-arms the bomb while charges remain or marks it destroyed;
 * a stone bomb instead becomes a new one-charge radius-1 explosion. Layer hits go through
 * CollectHittableItems, which stops at stopping layers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Entitas;
using calmefen;
using calmefen.Base;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class ExplodingSystem : Hex4System
	{
		public ExplodingSystem()
		{
		}

		[Inject]
		public IBoard board { get; set; }
		[Inject]
		public ISettings settings { get; set; }
		[Inject]
		public AnimationHelper animationHelper { get; set; }
		[Inject]
		public HitBossHelper hitBoss { get; set; }

		[Inject]
		public IItemHelper itemHelper { get; set; }

		[Inject]
		public IObjectives objectives { get; set; }

		protected override int[] GetTypeIds ()
		{
			return new int[] {
				CId.BoardPosition,
				CId.Exploding,
				CId.Activated
			};
		}

		protected override void Process (Entity item)
		{
			// prevent additional merges being processed caused by destructions by the explosion
			item.PreventComponent (CId.AutoMerging);

			Exploding exploding = item.GetComponent<Exploding> (CId.Exploding);
			
			int index = item.GetComponent<BoardPosition> (CId.BoardPosition).index;

			// The bomb's own cell is hit through Hit directly, so CollateralDelay items there are
			// not deferred as they are in surrounding cells.
			HitAllLayers (index, exploding.destroyAllLayers);

			// One charge is spent per activation: amount 2 becomes 1 and the bomb re-arms below,
			// while amount 1 becomes 0 and the bomb is destroyed.
			exploding.amount--;

			IList<IList<int>> hitIndexArea = board.GetNeighborIndicesInRadius (index, exploding.radius);
			HashSet<int> blockedIndex = new HashSet<int>();
			List<int> canDestroyIndex = new List<int>();
			//攻击当前区域内
            for (int i = 0; i < hitIndexArea.Count; i++)
            {
                IList<int> indices = hitIndexArea[i];
                for (int j = 0; j < indices.Count; j++)
                {
                    int indexIn = indices[j];

                    Entity itemIn = board.GetItemAt(LayerId.Items, indexIn);
                    Entity coverIn = board.GetItemAt(LayerId.Covers, indexIn);
                    if (itemIn.HasComponent(CId.BlockShootingAndExplosions) ||
                        coverIn.HasComponent(CId.BlockShootingAndExplosions))
                    {
                        // Only a blocker in the first group shadows cells. Shadowed are its
                        // neighbor along the direction from the bomb and the neighbors one
                        // direction step to each side. Adding COUNT before the modulo keeps the
                        // left direction non-negative: if COUNT were 6 and hitDir 0, left is (0 -
                        // 1 + 6) % 6 = 5 and right is 1.
                        if(i==0)
                        {
							int hitDir = this.board.GetDirection(index,indexIn);
							int shootDirectionLeft = (hitDir - 1 + BoardNeighbors.COUNT) % BoardNeighbors.COUNT;
							int shootDirectionRight = (hitDir + 1) % BoardNeighbors.COUNT;
                            blockedIndex.Add(board.GetNeighborIndex(indexIn, hitDir));
                            blockedIndex.Add(board.GetNeighborIndex(indexIn, shootDirectionLeft));
                            blockedIndex.Add(board.GetNeighborIndex(indexIn, shootDirectionRight));
                        }
                    }
					// The check runs as each cell is reached, so only cells reached after their
					// shadowing blocker are skipped. Skipped cells are also left out of the boss
					// count and the animation delays.
					if(!blockedIndex.Contains(indexIn))
					{
						HitCollateralAllLayers(indexIn, exploding.destroyAllLayers);
						canDestroyIndex.Add(indexIn);
					}
                }
            }
			hitBoss.Execute(canDestroyIndex, canDestroyIndex.Count, false);

			float baseDelay = 0;
			if(item.HasComponent(CId.ItemEventsBaseDelay))
			{
				baseDelay = item.GetComponent<Delay>(CId.ItemEventsBaseDelay).delay;
			}

			// Reached cells get event delays from gemCrashEffectDelay on top of the base delay;
			// the shake then starts after the bomb's own event delay plus shakeBaseDelay.
			this.animationHelper.AddItemEventDelay(index, canDestroyIndex,ExplodingEffectTime.Instance.gemCrashEffectDelay, baseDelay);

			float shakeTotalDelay = animationHelper.GetItemEventDelay(item);
			shakeTotalDelay += ExplodingEffectTime.Instance.shakeBaseDelay;

			PlayExplosionDiffusionEffect(board, index, exploding.radius, shakeTotalDelay);
			

			ItemEvents events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);

			// the item was activated, documenting this for this item
			ItemEvents.Event evt = new ItemEvents.Event { id = ItemEventId.Activated,delay = baseDelay};
			events.events.Add(evt);

			// While charges remain, Activated is swapped for Triggered and Damage is dropped, so
			// the bomb stays on the board instead of being destroyed.
			if (exploding.amount > 0)
			{
				// prepend the view event so that it destroys the item before the result of the explosion is visible
				evt = new ItemEvents.Event { id = ItemEventId.Triggered };
				ItemEvents.Event newEvent = evt;
				newEvent.delay = baseDelay;
				events.events.Insert (0, newEvent);

				item.RemoveComponent (CId.Activated);
				item.AddComponent (CId.Triggered);
				item.RemoveComponent (CId.Damage);
			}
			else
			{
				item.RemoveComponent (CId.Exploding);
				
				item.EnsureComponent<Damage> (CId.Damage).destroy = true;

				// The destroy flag set just above is undone for a stone bomb. It gets a fresh
				// radius-1, one-charge Exploding, loses Activated, and counts once toward the
				// objective for its type.
				if (itemHelper.IsStoneBomb (item))
				{
					Exploding explodingStoneBomb = item.AddComponent<Exploding> (CId.Exploding);
					explodingStoneBomb.radius = 1;
					explodingStoneBomb.amount = 1;
					explodingStoneBomb.destroyAllLayers = settings.bombDestroysAllLayers;
					item.RemoveComponent (CId.Damage);
					item.RemoveComponent (CId.Activated);
					ItemType tp = item.GetComponent<ItemType> (CId.ItemType);
					objectives.AddType (tp.id, 1);
				}
				if(item.HasComponent(CId.Companion_Skill_Add))
				{
					item.RemoveComponent(CId.Companion_Skill_Add);
				}
			}
			
			PlaySound playSound = item.AddComponent<PlaySound> (CId.PlaySound);
			// Radius selects the sound; a radius other than 1, 2 or 3 leaves audioId at its
			// default.
			if (exploding.radius == 1)
			{
				playSound.audioId = AudioId.Bomb;
			}
			else if (exploding.radius == 2)
			{
				playSound.audioId = AudioId.Doublebomb;
			}
			else if (exploding.radius == 3)
			{
				playSound.audioId = AudioId.TripleBomb;
			}
			playSound.delay = baseDelay;

		}

		/// <summary>
		/// 收集当前可以攻击的物体（前览，目标）
		/// </summary>
		/// <returns>The hittable items.</returns>
		/// <param name="index">Index.</param>
		/// <param name="destroy">If set to <c>true</c> destroy.</param>
		private IList<Entity> CollectHittableItems(int index, bool destroy)
		{
			// Walks the cell's entities from the last entry to the first, adding each one. In
			// destroy mode a DestroyStopping entity empties the list and stops the walk, so
			// nothing at the cell is hit. Otherwise a HitStopping entity is kept and ends the
			// walk, sparing the entries before it.
			List<Entity> itemList = new List<Entity>();
            IList<Entity> items = board.GetItemsAt(index);
            for (int i = items.Count - 1; i >= 0; i--)
            {
                Entity entity = items[i];
                itemList.Add(entity);
                if (destroy)
                {
                    if (entity.HasComponent(CId.DestroyStopping))
                    {
                        itemList.Clear ();
                        break;
                    }
				}else{
					if (entity.HasComponent(CId.HitStopping))
					{
						break;
					}
				}
            }
            return itemList;
        }

		public void HitCollateralAllLayers(int index, bool destroy)
		{
			// This is the collateral path, where items with CollateralDelay are deferred by
			// HitCollateral instead of being hit at once.
			IList<Entity> itemList = CollectHittableItems (index, destroy);
			for (int i = 0; i < itemList.Count; i++)
			{
				var item = itemList[i];
				HitCollateral(item, destroy);
			}
		}

		protected void HitCollateral(Entity item, bool destroy)
		{
			//延迟击打
			if (item.HasComponent(CId.CollateralDelay))
			{
				// A deferred item takes no damage now; it gets a Triggered event with its base
				// delay and the Triggered component, and AutoMerging is prevented on it.
				ItemEvents events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
				ItemEvents.Event evt = new ItemEvents.Event { id = ItemEventId.Triggered };
				evt.AddBaseDelay (item);
				events.events.Add(evt);
				item.EnsureComponent(CId.Triggered);
				item.PreventComponent(CId.AutoMerging);
			}
			else
			{
				Hit(item, destroy);
			}
		}

		public void HitAllLayers(int index, bool destroy)
		{
			IList<Entity> itemList = CollectHittableItems (index, destroy);
			for (int i = 0; i < itemList.Count; i++)
			{
				var item = itemList[i];
				Hit(item, destroy);
			}
		}
		
		protected void Hit(Entity item, bool destroy)
		{
			this.HitItem(item, destroy);
		}
		/// <summary>
		/// 炸弹攻击
		/// </summary>
		/// <param name="item">Item.</param>
		/// <param name="destroy">If set to <c>true</c> destroy.</param>
		public void HitItem(Entity item, bool destroy)
		{
			//音效
			PlaySound playSound = item.GetComponent<PlaySound>(CId.PlaySoundAtLayerHit);
			// The per-layer hit sound plays only when one is set with a positive id.
			if (playSound != null && playSound.audioId > 0)
			{
				ModelInstance.Instance.audioService.Play(playSound.audioId);
			}

			// A one-shot activator is activated on its first hit only. Removing
			// ToActivateOnceOnHit sends later hits, or hits on an already activated item, to the
			// hitpoint branch when the item has Hitpoints.
			if (item.HasComponent(CId.ActivateOnceOnHit) && item.HasComponent(CId.ToActivateOnceOnHit) && !item.HasComponent(CId.Activated))
			{
				ItemEvents events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
				ItemEvents.Event evt = new ItemEvents.Event { id = ItemEventId.Activated };
				events.events.Add(evt);
				item.RemoveComponent(CId.ToActivateOnceOnHit);
				item.EnsureComponent<Activated>(CId.Activated);

				ItemType tp = item.GetComponent<ItemType>(CId.ItemType);
					
			}
			else if (item.HasComponent(CId.Hitpoints))
			{
				
				// Damage accumulates: each hit adds one to damageCount, and destroy is OR-ed, so a
				// later non-destroying hit cannot clear an earlier destroying one.
				Damage damage = item.EnsureComponent<Damage>(CId.Damage);
				damage.damageCount++;
				damage.destroy |= destroy;
			}
			
			// 当前物体添加了一个event 父物体包的时候就会触发 
			if (item.HasComponent(CId.TriggerWhenHit))
			{
				// Runs in addition to the branches above, so one hit can both damage and trigger
				// the same item.
				ItemEvents events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
				ItemEvents.Event evt = new ItemEvents.Event { id = ItemEventId.Triggered };
				evt.AddBaseDelay (item);
				events.events.Add(evt);
				item.EnsureComponent(CId.Triggered);
			}
		}

        private static void PlayExplosionDiffusionEffect(IBoard board, int originIndex, int radius,float baseDelay = 0)
		{
			// The global Unity time scale is set before the early return, so it changes even when
			// originIndex is negative.
			Time.timeScale = ExplodingEffectTime.Instance.timeScale;

			if (originIndex < 0)
			{
				return;
			}

			Vector2 originPos = board.GetScreenPos(originIndex);
			int actionTag = 100;

			var hitIndexArea = board.GetNeighborIndicesInRadius(originIndex, radius);
			for (int i = 0; i < hitIndexArea.Count; i++)
			{
				var indices = hitIndexArea[i];
				for (int j = 0; j < indices.Count; j++)
				{
					int index = indices[j];
					int direction = board.GetDirection(originIndex, index);
					
					Entity item = board.GetItemAt (LayerId.Items, index);
					// Empty cells, blocking items and windows get no animation; the same goes for
					// items without a view.
					if (item == null || item.HasComponent (CId.Blocking) || item.HasComponent (CId.Window))
					{
						continue;
					}

					ViewComponent viewComponent = item.GetComponent<ViewComponent> (CId.ViewComponent);
					if (viewComponent != null)
					{
                        ComponentView viewTmp = (ComponentView)viewComponent.view;

                        if (viewTmp == null) {
                            continue;
                        }

						Vector2 itemPos = board.GetScreenPos(index);
                        
						viewTmp.gameObject.StopActions(false);

						// The shake offset points from the bomb to the cell, divided by 3 and by
						// group number i + 1. E.g. a cell 90 units away in group 0 and one 180
						// units away in group 1 both get a 30-unit vector.
						Vector2 vectorDirection = (itemPos - originPos) / 3f / (i + 1);
						// The group interval depends on the number of groups: 3 uses
						// triBombShakeInterval, 2 uses doubleBombShakeInterval, and any other
						// count uses 0.08. Group 0 starts after 0.001 and group i after i
						// intervals, all plus baseDelay. With an interval of 0.1, group 2 starts
						// at baseDelay + 0.2.
						float gemShakeInterval = hitIndexArea.Count == 3 ? ExplodingEffectTime.Instance.triBombShakeInterval: 0.08f;
						gemShakeInterval = hitIndexArea.Count == 2 ? ExplodingEffectTime.Instance.doubleBombShakeInterval : gemShakeInterval;
						float cellDelayTime = i == 0 ? 0.001f : i * gemShakeInterval;
						cellDelayTime += baseDelay;
						DelayTime delayTime = DelayTime.Create(cellDelayTime);
						delayTime.Tag = actionTag;
						delayTime.RunAction(viewTmp.gameObject);
                        // After the delay the view shakes once along the offset. It then rotates
                        // around z by a random whole amount from 10 to 29 and back, 0.1 each way,
                        // all under the shared tag.
                        delayTime.onCompleteFunc = (calmefen.ActionS actionTmp) => {
						   viewTmp.gameObject.ShakeRepeat(vectorDirection, 1, ExplodingEffectTime.Instance.gemShakeDuration).Tag = actionTag;
						   float rotateAngle = UnityEngine.Random.Range(10, 30);
						   RotateBy rotateBy = RotateBy.Create(new Vector3(0,0,rotateAngle), 0.1f);
						   RotateBy rotateBackBy = RotateBy.Create(new Vector3(0,0,-rotateAngle), 0.1f);
						   var seque = Sequeue.Create(new ActionS[]{rotateBy,rotateBackBy});
						   var repeatAction = Repeat.Create(seque, 1);
						   repeatAction.Tag = actionTag;
						   repeatAction.RunAction(viewTmp.gameObject);
                        };
					}
				}
			}
		}

		public static void CalculateEnergeCharge(Entity item, ICompanion companion, ISettings settings)
		{
			// Looks up a bomb type's charge amount in settings, scales it for the activity, and
			// passes it to companion.Charge; any other item type returns without charging.
			ItemTypeId slotItemType = item.GetComponent<ItemType> (CId.ItemType).id;
			int slotItemTypeCount = 0;
			switch (slotItemType)
			{
				case ItemTypeId.RoundBomb:
					slotItemTypeCount = settings.chargeNumRoundBomb;
					break;
				case ItemTypeId.DoubleRoundBomb:
					slotItemTypeCount = settings.chargeNumDoubleRoundBomb;
					break;
				case ItemTypeId.TriRoundBomb:
					slotItemTypeCount = settings.chargeNumTriRoundBomb;
					break;
				case ItemTypeId.LineBomb:
					slotItemTypeCount = settings.chargeNumLineBomb;
					break;
				case ItemTypeId.TriLineBomb:
					slotItemTypeCount = settings.chargeNumTriLineBomb;
					break;
				case ItemTypeId.StarBomb:
					slotItemTypeCount = settings.chargeNumStarBomb;
					break;
				default:
					return;
			}
			slotItemTypeCount = CheckSkillUpRateActivity (slotItemTypeCount);
			companion.Charge(slotItemTypeCount, item);
		}
        private static int CheckSkillUpRateActivity(int skillChargeCount) {
            IActivityConfig ac = ModelInstance.Instance.activityConfigService;
            if(ac.IsOpenedActivity(ActivityType.SkillChargeSpeedUp)) {
                // Scaling is truncated toward zero by the int cast, e.g. 5 charges at rate 1.5
                // give 7.
                return (int)(skillChargeCount * ac.levelSkillChargeUpRate);
            }
            return skillChargeCount;
        }
		
       
	}
}
