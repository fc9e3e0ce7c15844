using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Collects the board entities that are Activated and still carry the component of a system
    /// that fires them (a swapped special, a special hit by a combo, a tapped boost target...).
    /// Those systems run during HandleItems and take the mark or the component off again, so an
    /// activated entity nothing can fire never sends the round back into HandleItems.
    /// </summary>
    public class FindActivatedHelper
    {
        static readonly int[] _firingComponents = {
            CId.Exploding,
            CId.BulletShooting,
            CId.BombShooting,
            CId.CrossShooting,
            CId.StarShooting,
            CId.CannonShooting,
            CId.ColorSolving,
            CId.ColorExploding,
            CId.ColorShooting,
            CId.ColorSweeping
        };

        [Inject]
        public IBoard board { get; set; }

        public void Execute(List<Entity> activated)
        {
            IList<int> indices = board.allIndices;
            for (int i = 0; i < indices.Count; i++)
            {
                IList<Entity> items = board.GetItemsAt(indices[i]);
                for (int j = 0; j < items.Count; j++)
                {
                    Entity item = items[j];
                    if (item.HasComponent(CId.Activated)
                        && item.HasAnyComponent(_firingComponents)
                        && !activated.Contains(item))
                    {
                        activated.Add(item);
                    }
                }
            }
        }
    }
}
