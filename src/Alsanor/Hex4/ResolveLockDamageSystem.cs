/*
 * Resolves Damage on lock covers and never subtracts from Lock_Hitpoints itself. It reads the
 * value after ResolveDamageSystem's key check has lowered it. A lock at zero, or one hit with a
 * destroying Damage, registers one objective unit and is removed through the same scoring and
 * dissolve path as ordinary items. Every pass also queues a HitpointsChanged event and updates
 * passive-skill data.
 */
using Entitas;
using System;

namespace Alsanor.Hex4
{
	public class ResolveLockDamageSystem : Hex4System
	{
		public ResolveLockDamageSystem ()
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
		public IPassiveSkillDataPerRound_Game passiveSkillDataPer_Game { get; set; }
		
		[Inject]
		public IBoard board {get; set;}

		[Inject]
		public HitItemSignal hitItem {get; set;}

		protected override int[] GetTypeIds()
		{
			return new int[] { CId.Lock_Hitpoints, CId.Damage };
		}
		
		protected override void Process(Entitas.Entity item)
		{
			scoreItemHits.Execute(item);
			var hitpoints = item.GetComponent<Hitpoints>(CId.Lock_Hitpoints);
			// The start value is rebuilt as amount + 1 because the one-point loss was applied
			// before Damage reached this system. For example, 2 remaining means the event reports
			// a drop from 3 to 2.
			int hitpointsStart = hitpoints.amount + 1;
			var damage = item.GetComponent<Damage>(CId.Damage);
			// damageCount is ignored; only destroy forces the value to zero.
			hitpoints.amount = damage.destroy ? 0 : Math.Max(0, hitpoints.amount);
			
			if (hitpoints.amount <= 0) {
				RegisterObjective registerObjective = item.EnsureComponent<RegisterObjective>(CId.RegisterObjective);
				// Each unlocked lock adds exactly one objective unit, whatever its hitpoints were.
				registerObjective.amount++;
				Remove(item, !damage.destroy);
			}
			AddItemEvent(item, hitpoints, hitpointsStart);

			item.PreventComponent(CId.Damage);
			item.PreventComponent(CId.Bullet_Hit);
			
			passiveSkillDataPer_Game.UpdateItemComponent(item, null);
		}

		private void Remove(Entitas.Entity item, bool spawnItem) {
			item.EnsureComponent(CId.Charge);
			if (!item.HasComponent(CId.PreventScoring)) {
				item.EnsureComponent<ToBeScored>(CId.ToBeScored);
			}
			if (item.HasComponent(CId.Dissolvable)) {
				removeAndScoreItem.Execute(item, new RemoveAndScoreItemHelper.Options {removeView = false, spawnItem = spawnItem});
				dissolveItem.Execute(item);
			}
		}
		
		private void AddItemEvent(Entitas.Entity item, Hitpoints hitpoints, int hitpointsStart) {
			var comp = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
			ItemEvents.Event evt = new ItemEvents.Event() { id = ItemEventId.HitpointsChanged };
			evt.options["hitpointsStart"] = hitpointsStart;
			evt.options["hitpoints"] = hitpoints.amount;
			evt.AddBaseDelay(item);
			comp.events.Add(evt);
		}
	}
}
