/*
 * Recolours climbers so that none of them starts inside a combo. For each climber index, or for
 * all climbers when none were injected, it looks for combos at that cell. While any are found, it
 * reinitialises the climber with a random colour and checks again, giving up after 20 tries.
 */
using UnityEngine;
using strange.extensions.command.impl;
using Entitas;
using System.Collections.Generic;
using Prineza;

namespace Alsanor.Hex4
{
    public class CheckClimberColors : Command
    {
        [Inject]
        public List<int> climberIndices { get; set; }

        [Inject]
        public IItemFactory itemFactory { get; set; }

        [Inject]
        public IItemHelper itemHelper { get; set; }

        [Inject]
        public IRound round { get; set; }

        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public FindCombosHelper findCombosHelper { get; set; }

        public override void Execute()
        {

            if (climberIndices == null)
            {
                climberIndices = itemHelper.GetIndices(ItemTypeId.Climber);
            }

            List<Combo> combos = new List<Combo>();
            foreach (int i in climberIndices)
            {
                Entity climber = board.GetItemAt(LayerId.Items, i);
                List<int> indices = new List<int>(){ i };
                findCombosHelper.Execute(combos, indices, true);

                // Because of the cap, a climber can still sit in a combo if all 20 colours fail.
                int tryCount = 20;
                while (combos.Count > 0 && tryCount > 0)
                {
                    combos.Clear();
                    ColorId colorId    = round.GetRandomColor( false );

                    itemFactory.InitClimber( climber, i, colorId );
                    findCombosHelper.Execute(combos, indices, true );
                    tryCount--;
                }
            }
        }
    }
}
