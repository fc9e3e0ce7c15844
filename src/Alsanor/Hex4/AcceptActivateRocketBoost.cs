/*
 * Fires a rocket boost at the selected cell and at a number of further cells that the board picks
 * at random. Every rocket queues a projectile Appear event on one shared animation entity. Each
 * rocket starts 0.16 s after the one before it. The item under a rocket then gets a Hit event
 * timed to land after the flight; if that item is already activated, its pending Activated event
 * is moved to that time instead. The random cells also take boss damage from skill 133, after
 * which the companion is shown in its launch state and the round is flagged to recompute possible
 * moves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Entitas;
using strange.extensions.command.impl;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class AcceptActivateRocketBoost : AcceptBoost
	{
		/// <summary>
		/// Created in ProcessBoost before any launch, because PlayRocketAnimation appends every
		/// rocket's Appear event to this one entity.
		/// </summary>
		private Entity _animationItem;
		private List<int> _hitableIndices = new List<int>();

		public AcceptActivateRocketBoost() { }

		[Inject]
		public IBoard board { get; set; }
		[Inject]
		public ILevel level { get; set; }
		[Inject]
		public IItemHelper itemHelper { get; set; }
		[Inject]
		public IItemFactory itemFactory { get; set; }
		[Inject]
		public IItemConfig itemConfig { get; set; }
		[Inject]
		public HitAllLayersHelper hitAllLayers { get; set; }
		[Inject]
		public IEntityCache cache { get; set; }
		[Inject]
		public IObjectives objectives { get; set; }
		[Inject]
		public HitBossHelper hitBoss { get; set; }
		[Inject]
		public ISkillDic skillDic { get; set; }

		[Inject]
		public ShowCompanionCharacterSignal showCompanionAtPositionSignal { get; set; }

		[Inject]
		public SetCompanionCharacterStateSignal setCompanionCharacterStateSignal { get; set; }

		protected override BoostType boostType
		{
			get { return BoostType.ActivateRocket; }
		}
			
		protected override bool ProcessBoost()
		{
			int index = boost.GetSelectionAt(0);
			int propID = itemConfig.GetPropIDByEffectID(ItemConstants.ITEM_EFFECT_ID.ActivateRocket);
			IItem item = itemConfig.GetItemByID(propID);
			_animationItem = cache.CreateEntity();
			itemFactory.InitBoostItem(_animationItem, ProjectileType.Quoits);

			LaunchTargetRocket(index);
			// param_1 counts the targeted rocket too. For example, with param_1 = 4 one rocket
			// hits the selection and up to 3 more go to random cells.
			LaunchRandomRocket(item.param_1-1, index);
			return true;
		}

		private void LaunchTargetRocket(int itemIndex)
		{
			hitAllLayers.Execute(itemIndex);
			PlayRocketAnimation(itemIndex, 0);
		}

		private void LaunchRandomRocket(int maxRandomCount, int exceptIndex)
		{
			_hitableIndices = board.GetRandHitableIndices(maxRandomCount, exceptIndex);
			// If the board still returned the selected cell, it is dropped here so it is not hit a
			// second time; the list may then hold fewer cells than requested.
			if (_hitableIndices.Contains(exceptIndex))
			{
				_hitableIndices.Remove(exceptIndex);
			}
			IDictionary<ColorId, int> colors = objectives.colors;
			IDictionary<ItemTypeId, int> types = objectives.types;
			HitItems(maxRandomCount);
		}

		private void HitItems(int hitCount)
		{
			//폭파할 인덱스 뽑는 로직, 
			List<int> hittedIndecies = new List<int>();
			// Each random cell is hit on all layers and gets a rocket whose delay grows with its
			// place in the list. A repeated index is logged as an error but is otherwise handled
			// like any other.
			for (int i = 0; i < _hitableIndices.Count; i++)
			{
				int targetIndex = _hitableIndices[i];
				if (hittedIndecies.Contains(targetIndex))
				{
					UnityEngine.Debug.LogError("AcceptActivateRockcketBoost same targetIndex");
				}
				hittedIndecies.Add(targetIndex);
				hitAllLayers.Execute(targetIndex);
				PlayRocketAnimation(targetIndex, i);
			}

			ISkill skill = skillDic.getSkillByID(133);
			int bossDamage = skill.bossDamage;

			// Only the random cells are passed to the boss hit. The selected cell from
			// LaunchTargetRocket is not in this list.
			hitBoss.Execute(_hitableIndices, bossDamage, false);
			
			showCompanionAtPositionSignal.Dispatch(CharacterPosition.middle, 0f, null);
			setCompanionCharacterStateSignal.Dispatch(CharacterState.boost_launch, true);

			round.createPossibleMove = true;
		}

		private void PlayRocketAnimation(int itemIndex, int delayTimeIndex)
		{
			Vector3 targetPosition = (Vector3)board.GetScreenPos(itemIndex);
			ItemEvents itemEvents = _animationItem.EnsureComponent<ItemEvents>(CId.ItemEvents);
			ItemEvents.Event eventData = new ItemEvents.Event
			{
				id = ItemEventId.Appear,
			};
			// Staggers the rockets by 0.16 s. For example, delayTimeIndex 2 makes the projectile
			// appear at 0.32 s.
			eventData.delay = delayTimeIndex * 0.16f;
			eventData.options.Add("targetPosition", targetPosition);
			eventData.options.Add("type", ProjectileType.Quoits);
			itemEvents.events.Add(eventData);

			Entity targetItem = board.GetItemAt(LayerId.Items, itemIndex);
			// The target reacts 0.8 s after its rocket appears. For example, the third random
			// rocket lands at 0.32 + 0.8 = 1.12 s.
			float animationLapseTime = eventData.delay + 0.8f;
			if (targetItem.HasComponent(CId.Activated))
			{
				//이미 activated 된 item
				DelayActivate(targetItem, animationLapseTime);
			}
			else
			{
				itemEvents = targetItem.EnsureComponent<ItemEvents>(CId.ItemEvents);
				eventData = new ItemEvents.Event
				{
					id = ItemEventId.Hit,
				};
				eventData.delay = animationLapseTime;
				itemEvents.events.Add(eventData);
			}
		}

		/// <summary>
		/// Only re-times an Activated event that is already queued. If the item has no ItemEvents
		/// or no such event, nothing changes.
		/// </summary>
		private void DelayActivate(Entity item, float delayTime)
		{
			ItemEvents itemEvents = item.GetComponent<ItemEvents>(CId.ItemEvents);
			if (itemEvents != null)
			{
				ItemEvents.Event eventData = itemEvents.GetEventByID(ItemEventId.Activated);
				if (eventData != null)
				{
					eventData.delay = delayTime;
				}
			}
		}
	}
}
