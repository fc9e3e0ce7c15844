using Entitas;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Plays the dissolve of an item that is leaving the board. Callers take it off the board
    /// first (RemoveAndScoreItemHelper marks it ToBeRemoved, or it is recycled); the view is
    /// kept on the entity so RenderItemEventsSystem can play the event, and the view is removed
    /// when the entity is reset, DelayDestroy later.
    /// </summary>
    public class DissolveItemHelper
    {
        public void Execute(Entity item)
        {
            ItemEvents events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            ItemEvents.Event evt = new ItemEvents.Event();

            // A bullet hit dissolves along the bullet's direction; the resolving systems clear
            // Bullet_Hit right after this call.
            if (item.HasComponent(CId.Bullet_Hit))
            {
                evt.id = ItemEventId.Bullet_Dissolve;
                Bullet_Dissolve bulletHit = item.GetComponent(CId.Bullet_Hit) as Bullet_Dissolve;
                if (bulletHit != null)
                {
                    evt.options["direction"] = bulletHit.direction;
                }
            }
            else
            {
                evt.id = ItemEventId.Dissolve;
            }
            evt.AddBaseDelay(item);
            events.events.Add(evt);

            // The view must outlive a delayed dissolve, e.g. gems struck by a rainbow's bolt.
            if (evt.delay > 0f)
            {
                Delay destroyDelay = item.EnsureComponent<Delay>(CId.DelayDestroy);
                destroyDelay.delay += evt.delay;
            }
        }
    }
}
