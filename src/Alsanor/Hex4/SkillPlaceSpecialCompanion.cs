/*
 * Base for skills that turn board cells into special items. Execute checks CanPlaceSpecial at
 * activatedIndex. If that passes, AddSpecial lets the InitSpecial hook rewrite the item, after
 * which the companion is activated and a successful release event is raised; a refused cell raises
 * nothing. Subclasses override these hooks and reuse the helpers: GetNormalGems and AddFlyIndices
 * pick random target cells, RemoveItem strips a target for reuse, and AddMoveAnimation makes each
 * rebuilt item fly in with a staggered delay.
 */
using System.Collections.Generic;
using UnityEngine;
using Entitas;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public class SkillPlaceSpecialCompanion : ActivateCompanion
	{

		[Inject]
		public IItemFactory itemFactory{ get; set; }
		
		[Inject]
		public RemoveAndScoreItemHelper removeAndScoreItem{ get; set; }

		[Inject]
		public MoveItemToSignal moveItemTo{ get; set; }

		[Inject]
		public InitItemSignal initItem{ get; set; }

		[Inject]
		public ILevel level{ get; set; }

		[Inject]
		public ISkillDic skillDic{ get; set; }

		[Inject]
		public IItemHelper itemHelper{ get; set; }

        [Inject]
        public IEntityCache entityCache { get; set; } 

		public override void Execute ()
		{
			if (CanPlaceSpecial (activatedIndex))
			{
				AddSpecial (activatedIndex);
				ActivatedCompanion();
				EventManagerExtensionsClass.InvokeEvent(this, new GamingEventArgs.CompleteReleaseSkillArg(){ isSuccess = true});
			}
		}

		/// <summary>
		/// Only a keyed item does anything here. Each covers-layer lock whose Lock_Color matches
		/// the key's color gets a non-destroying Damage and loses one Lock_Hitpoints, clamped at
		/// zero, so 1 becomes 0 and 0 stays 0.
		/// </summary>
		protected void CheckKeyLock (Entity item)
		{
			if (item.HasComponent (CId.Key)) 
			{
				ItemColor keyItemColor = item.GetComponent<ItemColor> (CId.ItemColor);
				ItemColor lockItemColor = null;

				foreach (Entity entity in board.FindItemsWithComponent(LayerId.Covers, CId.Lock))
				{
					lockItemColor = entity.GetComponent<ItemColor> (CId.Lock_Color);
					if (lockItemColor.id == keyItemColor.id)
					{
						// hit the lock
						Damage damageComponent = entity.EnsureComponent<Damage> (CId.Damage);
						damageComponent.destroy = false;

						// increase the damage done to the lock
						Hitpoints lockHitpoints = entity.GetComponent<Hitpoints> (CId.Lock_Hitpoints);
						lockHitpoints.amount = System.Math.Max (0, lockHitpoints.amount - 1);
					}
				}
			}
		}

		/// <summary>
		/// When the skill's selection is above zero, the cell needs a color item that is neither
		/// climbing nor NoChangeColor, and no SwapBlocking entity. Otherwise the cell only needs to
		/// be neither blocking nor glue according to itemHelper.
		/// </summary>
		protected virtual bool CanPlaceSpecial (int index)
		{
			int skillId = companion.skillID;
			ISkill skill = skillDic.getSkillByID (skillId);

			if(skill.selection > 0)
			{
				IList<Entity> items = board.GetItemsAt (index);
				bool isDropBlocking = false;
				bool isContainsColorItem = false;
				foreach(Entity entity in items)
				{
					isDropBlocking |= entity.HasComponent(CId.SwapBlocking);
					isContainsColorItem |= entity.HasComponent(CId.ItemColor) && !entity.HasComponent(CId.Climbing) && !entity.HasComponent(CId.NoChangeColor);
				}
				
				return !isDropBlocking && isContainsColorItem;
			}
				
			if(itemHelper.IsBlockingOrGlue(index))
			{
				return false;
			}

			return true;
		}

		protected virtual void AddSpecial (int index)
		{
			Entity item = board.GetItemAt (LayerId.Items, index);

			InitSpecial (item, index);

			// The same entity is written back, so InitSpecial rewrites it in place rather than
			// creating a new one.
			board.SetItemAt (LayerId.Items, item, index);
		}
		
		protected virtual void InitSpecial (Entity item, int index)
		{
			itemFactory.InitNormalGem(item, index, ColorId.Color1);
		}

		/// <summary>
		/// Strips the item at index after the removal helper runs with view removal and no spawn.
		/// It returns the same entity so that callers can rebuild it.
		/// </summary>
		protected Entity RemoveItem (int index)
		{
			Entity item = board.GetItemAt (LayerId.Items, index);
			item.EnsureComponent(CId.PreventScoring);
			removeAndScoreItem.Execute(item, new RemoveAndScoreItemHelper.Options(){ removeView = true, spawnItem = false});
			item.RemoveAllComponents ();
			return item;
		}
		
		protected void AddMoveAnimation(Entity target, int targetIndex, float delay)
		{
			Delay delayComp = target.EnsureComponent<Delay> (CId.DelayFinishingPhase);
			delayComp.delay = 1f;

			moveItemTo.Dispatch (target, targetIndex, 0.8f, false);
			// This relies on moveItemTo's Dispatch having added Moving to the target. The Throw
			// event reuses the same delay, so it starts together with the move.
			Moving moving = target.GetComponent<Moving> (CId.Moving);
			moving.delay = delay;
			moving.equation = Equations.SineEaseOut;
			
			ItemEvents ie = target.EnsureComponent<ItemEvents> (CId.ItemEvents);
			ItemEvents.Event a  = new ItemEvents.Event ();
			a.id = ItemEventId.Throw;
			a.delay = moving.delay;
			ie.events.Add (a);
		}

		protected int GetMoveStartIndex()
		{
			return board.GetIndex (0, 10);
		}

		protected float GetMoveDelay(int i)
		{
			// Staggers the fly-ins by position in the list: i = 0 gives 0.3 and i = 2 gives 0.9.
			return 0.3f + i * 0.3f;
		}

		/// <summary>
		/// Moves up to hitNum random indices out of allNormalIndexCopy, so the caller's list
		/// shrinks. For example, with 5 candidates and hitNum 3, three indices are taken and two
		/// remain; if there are fewer candidates than hitNum, all of them are taken.
		/// </summary>
		protected void AddFlyIndices(List<int> allNormalIndexCopy, List<int> normalList, int hitNum)
		{
			int index = 0;
			while (allNormalIndexCopy.Count > 0 && normalList.Count < hitNum) 
			{
				int random = UnityEngine.Random.Range (0, allNormalIndexCopy.Count);
				index = allNormalIndexCopy [random];

				normalList.Add (index);
				allNormalIndexCopy.Remove (index);
				
				if(normalList.Count >= hitNum)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Returns true only when the covers-layer entity at the item's position has ItemType
		/// Normal and the fields layer there has no entity with an ItemType.
		/// </summary>
		protected bool IsNormalItem(Entity item)
		{
			BoardPosition pos = item.GetComponent<BoardPosition>(CId.BoardPosition);
			if (pos != null)
			{
				ItemType coverType = null;
				ItemType fieldType = null;

				Entity cover = board.GetItemAt (LayerId.Covers, pos.index);
				if (cover != null)
				{
					coverType = cover.GetComponent<ItemType>(CId.ItemType);
				}

				Entity field = board.GetItemAt (LayerId.Fields, pos.index);
				if (field != null)
				{
					fieldType = field.GetComponent<ItemType>(CId.ItemType);
				}

				if (coverType != null && coverType.id == ItemTypeId.Normal && fieldType == null)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Keeps eatable colored items that itemHelper does not mark as stop-destroying or
		/// no-change-color, and that sit under a Normal covers-layer entity; a cell with no cover
		/// entity is left out.
		/// </summary>
		protected void GetNormalGems(IEnumerable<Entity> normalEneites, List<int> allValidIndices)
		{
			foreach (Entity item in normalEneites)
			{
				BoardPosition pos = item.GetComponent<BoardPosition>(CId.BoardPosition);
				if (pos != null && 
				    item.HasComponent(CId.Eatable) &&
				    item.HasComponent(CId.ItemColor) &&
					!itemHelper.IsStopDestroying(pos.index) &&
					!itemHelper.IsNoChangeColor(pos.index))
				{
					ItemType coverType = null;
					
					Entity cover = board.GetItemAt (LayerId.Covers, pos.index);
					if (cover != null)
					{
						coverType = cover.GetComponent<ItemType>(CId.ItemType);
					}

					if (coverType != null && coverType.id == ItemTypeId.Normal)
					{
						allValidIndices.Add (pos.index);
					}
				}
			}
		}

		protected void AddFlyAnimation(List<int> flyIndex, string[] bomb_str)
		{
			int receiveIndex = 0;
			
			for (int i = 0; i < flyIndex.Count; i++)
			{
				receiveIndex = flyIndex[i];
				Entity target = RemoveItem (receiveIndex);
				
				initItem.Dispatch (target, GetRandomBomb (bomb_str), GetMoveStartIndex (), new InitItemOptionsVO (){initFromLevelData = false });
				AddMoveAnimation (target, receiveIndex, GetMoveDelay (i));
				target.EnsureComponent<Activated> (CId.Activated);
			}
		}

		protected string GetRandomBomb(string[] bombs)
		{
			// The array must not be empty: Range(0, 0) returns 0, and indexing an empty array
			// throws.
			int index = UnityEngine.Random.Range (0, bombs.Length);
			return bombs [index];
		}

		protected void AddToObjective (Entity item)
		{
			// Adds the item's hitpoints to its type objective and one to its color objective. Each
			// part needs its own components and is skipped if they are missing.
			ItemType type = item.GetComponent<ItemType> (CId.ItemType);
			Hitpoints hitpoints = item.GetComponent<Hitpoints> (CId.Hitpoints);
			if (type != null && hitpoints != null)
			{
				objectives.AddType (type.id, hitpoints.amount);
			}

			if (item.HasComponent (CId.ItemColor))
			{
				ItemColor itemColor = item.GetComponent<ItemColor> (CId.ItemColor);
				objectives.AddColor(itemColor.id, 1);
			}
		}
	}

}
