/*
 * Clears the selected cell with an arrow boost. Checked in order, the cell is hit on all layers if
 * any item in it stops hits; otherwise an activatable item is activated; otherwise a boss or
 * treasure box takes damage from skill 101; otherwise every item with hitpoints takes one hit.
 * Before that hit, the layer-hit sounds in the cell are turned into a delayed PlaySound, and
 * afterwards a layer-hit sound is added back from each PlaySound. An arrow Appear event at 0 s and
 * a Clamp event on the target at 1.25 s are then queued, and the companion is shown.
 */
using System.Collections.Generic;

using Entitas;

using UnityEngine;

namespace Alsanor.Hex4
{
	public class AcceptTileClearBoost : AcceptBoost
	{
		private Entity _animationItem;

        /// <summary>
        /// Delay in seconds given to the sounds that DelayPlaySound converts, so they carry a 1.2 s
        /// delay.
        /// </summary>
        float playSoundDelay = 1.2f;

		public AcceptTileClearBoost() { }

		[Inject]
		public HitAllLayersHelper hitAllLayers { get; set; }
		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public ShowCompanionCharacterSignal showCompanionAtPositionSignal { get; set; }

		[Inject]
		public SetCompanionCharacterStateSignal setCompanionCharacterStateSignal { get; set; }

		[Inject]
		public HitBossHelper hitBoss { get; set; }
		[Inject]
		public ISkillDic skillDic { get; set; }
        [Inject]
        public HitItemSignal hitItem { get; set; }
        [Inject]
		public IItemFactory itemFactory { get; set; }
		[Inject]
		public IEntityCache cache { get; set; }

		protected override BoostType boostType
		{
			get { return BoostType.TileClear; }
		}
        //dirt 내부에 HitStopping이 붙어있는 경우도 있으니, dirt inner layer 확인.
		private bool hasHitStopping(int index)
		{
			bool retVal = false;
			IList<Entity> items = board.GetItemsAt(index);
			for (int i = 0; i < items.Count; i++)
			{
				Entity item = items[i];
				if (item.HasComponent(CId.HitStopping))
				{
					retVal = true;
					break;
				}
			}
			return retVal;
		}
        //activate 순간에 사운드 저장, 끝난 다음에 사운드 복원해놔야 다른 로직에 영향이 없음.
		private void RestorePlaySound(int index)
		{
			// For each item that has a PlaySound, a PlaySoundAtLayerHit with the same audio id is
			// added. This restores what DelayPlaySound removed, so it must run after the hit
			// steps.
			IList<Entity> items = board.GetItemsAt(index);
			for (int i = 0; i < items.Count; i++)
			{
				Entity item = items[i];
				if (item.HasComponent(CId.PlaySound)){
					//restore
					PlaySound ps = item.GetComponent<PlaySound>(CId.PlaySound);
					if (ps != null)
					{
						PlaySound restorePs = item.AddComponent<PlaySound>(CId.PlaySoundAtLayerHit);
						restorePs.audioId = ps.audioId;
					}
				}
			}
		}

		private void DelayPlaySound(int index)
		{
			IList<Entity> items = board.GetItemsAt(index);
			for (int i = 0; i < items.Count; i++)
			{
				Entity item = items[i];
				if (item.HasComponent(CId.PlaySoundAtLayerHit))
				{
					// The layer-hit sound is removed and re-added as a PlaySound with the same
					// audio id and playSoundDelay.
					PlaySound ps = item.GetComponent<PlaySound>(CId.PlaySoundAtLayerHit);
					item.RemoveComponent(CId.PlaySoundAtLayerHit);
					if (ps != null)
					{
						PlaySound delayPs = item.AddComponent<PlaySound>(CId.PlaySound);
						delayPs.audioId = ps.audioId;
						delayPs.delay = this.playSoundDelay;
					}
				}
			}
		}

		protected override bool ProcessBoost()
		{
			_animationItem = cache.CreateEntity();
			itemFactory.InitBoostItem(_animationItem, ProjectileType.Arrow);

			int index = boost.GetSelectionAt(0);
			//extra
			DelayPlaySound(index);

			Entity targetItem = board.GetItemAt(LayerId.Items, index);
			// A hit-stopping item anywhere in the cell's stack takes precedence over every check
			// on the Items-layer item.
			if (hasHitStopping(index))
			{
				hitAllLayers.Execute(index);
			}
			else if (targetItem.HasComponent(CId.Activatable))
			{
				targetItem.EnsureComponent<Activated>(CId.Activated);
			}
			else if (targetItem.HasComponent(CId.HittableBoss) || targetItem.HasComponent(CId.HittableTreasureBox))
			{
				ISkill skill = skillDic.getSkillByID(101);
				int bossDamage = skill.bossDamage;

				hitBoss.Execute(new[] { index }, bossDamage, false);
			}
			else
			{
				List<Entity> goodHp = new List<Entity>();
				IList<Entity> itemsAt = board.GetItemsAt(index);
				// Walks the cell's items from the last to the first, giving each item that has
				// hitpoints one hit.
				for (int i = itemsAt.Count - 1; i >= 0; i--)
				{
					Entity item = itemsAt[i];
					if (item.HasComponent(CId.Hitpoints))
					{
						hitItem.Dispatch(item, false);
					}
				}
			}
            		
			Vector3 targetPosition = (Vector3)board.GetScreenPos(index);
			ItemEvents itemEvents = _animationItem.EnsureComponent<ItemEvents>(CId.ItemEvents);
			ItemEvents.Event eventData = new ItemEvents.Event
			{
				id = ItemEventId.Appear,
			};
			// The arrow appears at once, and the Clamp on the target follows 1.25 s later.
			eventData.delay = 0;
			eventData.options.Add("targetPosition", targetPosition);
			eventData.options.Add("type", ProjectileType.Arrow);
			itemEvents.events.Add(eventData);

			itemEvents = targetItem.EnsureComponent<ItemEvents>(CId.ItemEvents);
			eventData = new ItemEvents.Event
			{
				id = ItemEventId.Clamp,
			};
			eventData.delay = 1.25f;
			itemEvents.events.Add(eventData);

			showCompanionAtPositionSignal.Dispatch(CharacterPosition.middle, 0f, null);
			setCompanionCharacterStateSignal.Dispatch(CharacterState.boost_launch, true);

			//extra
			RestorePlaySound(index);

			// Always reports success, so AcceptBoost charges the boost whichever branch ran.
			return true;
		}
	}
}
