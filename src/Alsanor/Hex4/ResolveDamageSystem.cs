/*
 * Resolves Damage on items that have Hitpoints. Hitpoints fall by the damage count, or drop to
 * zero on a destroying hit. The loss is added to RegisterObjective, and key items damage locks of
 * the matching color. Items that reach zero are scored and, when dissolvable, removed and
 * dissolved. A HitpointsChanged event is queued on every pass, and Damage and Bullet_Hit are
 * prevented. Damaged items with a view and a type also raise a dissolve event for listeners.
 */
using UnityEngine;
using Entitas;
using System;

namespace Alsanor.Hex4
{
	public class ResolveDamageSystem : Hex4System
	{
		public ResolveDamageSystem ()
		{
		}

		[Inject]
		public ResetItemSignal resetItem {get; set;}
		[Inject]
		public ScoreItemHitsHelper scoreItemHits {get; set;}
		[Inject]
		public RemoveAndScoreItemHelper removeAndScoreItem {get; set;}
		[Inject]
		public DissolveItemHelper dissolveItem {get; set;}
		
		[Inject]
		public IBoard board {get; set;}

		[Inject]
		public ICompanion companion{ get; set; }

		[Inject]
		public ISettings settings{ get; set; }

		[Inject]
		public AnimationHelper animationHelper { get; set; }
		
		[Inject]
		public IRound round { get; set; }

		protected override int[] GetTypeIds()
		{
			return new int[] { CId.Hitpoints, CId.Damage };
		}
		
		protected override void Process(Entitas.Entity item)
		{
			// Hit scoring runs before hitpoints change, so it sees the item as it was before this
			// damage.
			scoreItemHits.Execute(item);
			var hitpoints = item.GetComponent<Hitpoints>(CId.Hitpoints);
			int hitpointsStart = hitpoints.amount;
			var damage = item.GetComponent<Damage>(CId.Damage);
			// For example, 3 hitpoints with a damageCount of 2 leave 1, while a damageCount of 5
			// leaves 0 rather than -2.
			hitpoints.amount = damage.destroy ? 0 : Math.Max(0, hitpoints.amount - damage.damageCount);
			item.UpdateComponent(CId.Hitpoints);
			RegisterObjective registerObjective = item.EnsureComponent<RegisterObjective>(CId.RegisterObjective);
			// This adds to any amount already pending, and RegisterObjectivesSystem later credits
			// it to the objectives.
			registerObjective.amount += hitpointsStart - hitpoints.amount;

			CheckKeyLock(item);

			if (hitpoints.amount <= 0) {
				// A destroying hit removes the item without spawning a replacement.
				Remove(item, !damage.destroy);
			}
			
			AddItemEvent(item, hitpoints, hitpointsStart);

			item.PreventComponent(CId.Damage);
			item.PreventComponent(CId.Bullet_Hit);
			ExplodingSystem.CalculateEnergeCharge(item, companion, settings);

			if (item.HasComponent(CId.ViewComponent)) {
				item.PreventComponent(CId.AddItemView);
				var itemView = item.GetComponent<ViewComponent>(CId.ViewComponent);
				if (itemView.view != null && item.HasComponent(CId.ItemType)) {
					GlobalUtility.BeginProfilerSample("ResolveDamageSystem.Process 6.1");
					GlobalUtility.BeginProfilerSample("ResolveDamageSystem.Process 6.2");
					var itemType = item.GetComponent<ItemType>(CId.ItemType).id;
					var colorComp = item.GetComponent<ItemColor>(CId.ItemColor);
					GamingEventArgs.DissolveGameItemArg arg= new GamingEventArgs.DissolveGameItemArg();
					arg.progress = round.progress;
					arg.itemType = itemType;
					// Items without a color report ColorId.None.
					arg.colorId = colorComp == null ? ColorId.None : colorComp.id;
					arg.viewPosition = itemView.view.GetWorldPosition();
					arg.creationIndex = item.creationIndex;
					arg.delayTime = animationHelper.GetItemEventDelay(item);
					// A non-positive delay is raised to 0.05 seconds.
					arg.delayTime = arg.delayTime <= 0 ? 0.05f : arg.delayTime;
					GlobalUtility.EndProfilerSample("ResolveDamageSystem.Process 6.2");
					calmefen.Base.EventManager.InvokeEvent(arg);
					GlobalUtility.EndProfilerSample("ResolveDamageSystem.Process 6.1");
				}
			}
			
		}

		private void CheckKeyLock(Entitas.Entity item) {
			// Each lock on the Covers layer whose Lock_Color matches the key's color gets a
			// non-destroying Damage and loses one Lock_Hitpoints here. ResolveLockDamageSystem
			// then resolves that Damage.
			if (item.HasComponent(CId.Key)) {
				var itemColor = item.GetComponent<ItemColor>(CId.ItemColor);
				ItemColor color = null;
				var entities = board.FindItemsWithComponent(LayerId.Covers, CId.Lock);
				foreach (var e in entities) {
					color = e.GetComponent<ItemColor>(CId.Lock_Color);
					if (color.id == itemColor.id) {
						var lockDamage = e.EnsureComponent<Damage>(CId.Damage);
						lockDamage.destroy = false;
						var lockHitpoints = e.GetComponent<Hitpoints>(CId.Lock_Hitpoints);
						lockHitpoints.amount = Math.Max(0, lockHitpoints.amount - 1);
					}
				}
			}
		}

		private void Remove(Entitas.Entity item, bool spawnItem) {
			// Charge is added on every removal, and ToBeScored is added unless PreventScoring is
			// present.
			item.EnsureComponent(CId.Charge);
			if (!item.HasComponent(CId.PreventScoring)) {
				item.EnsureComponent<ToBeScored>(CId.ToBeScored);
			}
			if (item.HasComponent(CId.Dissolvable)) {
				// Only dissolvable items are removed here, with removeView set to false, and they
				// are dissolved right after.
				removeAndScoreItem.Execute(item, new RemoveAndScoreItemHelper.Options {removeView = false, spawnItem = spawnItem});
				dissolveItem.Execute(item);
			} 
		}

		private void AddItemEvent(Entitas.Entity item, Hitpoints hitpoints, int hitpointsStart) {
			GlobalUtility.BeginProfilerSample("ResolveDamageSystem.Process 3.1");
			var comp = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
			ItemEvents.Event evt = new ItemEvents.Event() { id = ItemEventId.HitpointsChanged };
			evt.options["hitpointsStart"] = hitpointsStart;
			evt.options["hitpoints"] = hitpoints.amount;
			// The base delay comes from the damaged item itself.
			evt.AddBaseDelay(item);
			comp.events.Add(evt);
			GlobalUtility.EndProfilerSample("ResolveDamageSystem.Process 3.1");
		}
	}
}
