using Entitas;

namespace Alsanor.Hex4
{
    /// <summary>
    /// One hit on one entity: a special that activates once on hit is activated, anything else
    /// with hitpoints collects a damage count that ResolveDamageSystem settles later.
    /// </summary>
    public class HitItemHelper
    {
        [Inject]
        public IAudioService audioService { get; set; }

        [Inject]
        public IPassiveSkillDataPerRound_Game passiveSkillDataPerRound_Game { get; set; }

        public void Execute(Entity item, bool destroy)
        {
            PlaySound sound = item.GetComponent<PlaySound>(CId.PlaySoundAtLayerHit);
            if (sound != null && sound.audioId > 0)
            {
                audioService.Play(sound.audioId, 0.26f, true);
            }

            bool hit = false;
            if (item.HasComponent(CId.ActivateOnceOnHit) && item.HasComponent(CId.ToActivateOnceOnHit) && !item.HasComponent(CId.Activated))
            {
                ItemEvents events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
                events.events.Add(new ItemEvents.Event { id = ItemEventId.Activated });
                item.RemoveComponent(CId.ToActivateOnceOnHit);
                item.EnsureComponent<Activated>(CId.Activated);
                hit = true;
            }
            else if (item.HasComponent(CId.Hitpoints))
            {
                Damage damage = item.EnsureComponent<Damage>(CId.Damage);
                damage.damageCount++;
                damage.destroy |= destroy;
                hit = true;
            }

            if (item.HasComponent(CId.TriggerWhenHit))
            {
                ItemEvents events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
                ItemEvents.Event evt = new ItemEvents.Event { id = ItemEventId.Triggered };
                evt.AddBaseDelay(item);
                events.events.Add(evt);
                item.EnsureComponent(CId.Triggered);
            }

            // Locks never take hits (their damage comes from keys), so ResolveLockDamageSystem
            // makes this call for them itself.
            if (hit)
            {
                passiveSkillDataPerRound_Game.UpdateItemComponent(item, null);
            }
        }
    }
}
