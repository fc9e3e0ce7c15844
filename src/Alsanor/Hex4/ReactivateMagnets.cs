using System.Collections.Generic;
using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Locks every magnet that a hit has opened again, so it blocks swaps and moves until it is
    /// hit once more.
    /// </summary>
    public class ReactivateMagnets : Command
    {
        [Inject]
        public IBoard board { get; set; }

        public override void Execute()
        {
            var magnets = new List<Entity>(board.FindItemsWithComponent(LayerId.Covers, CId.Magnet));
            foreach (Entity magnet in magnets)
            {
                // Active magnets still block; only the ones DeactivateMagnetSystem opened change.
                if (magnet.HasComponent(CId.Blocking) && magnet.HasComponent(CId.SwapBlocking))
                {
                    continue;
                }

                magnet.EnsureComponent(CId.Blocking);
                magnet.EnsureComponent(CId.SwapBlocking);
                magnet.EnsureComponent<Hitpoints>(CId.Hitpoints).amount = 1;

                ItemEvents events = magnet.EnsureComponent<ItemEvents>(CId.ItemEvents);
                events.events.Add(new ItemEvents.Event { id = ItemEventId.Activated });
            }
        }
    }
}
