/*
 * Command that recomputes the cream win condition when the level uses it: the target becomes the
 * cream still on the board plus the cream already counted in objectives. For example, 6 left and 4
 * collected give 10.
 */
using strange.extensions.command.impl;
using UnityEngine;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
    public class UpdateCreamObjective : Command
    {
        [Inject]
        public ILevel level { get; set; }

        [Inject]
        public IObjectives objectives { get; set; }

        [Inject]
        public IItemHelper itemHelper { get; set; }

        public override void Execute()
        {
            if (level.IsObjectiveType(ItemTypeId.Cream))
            {
                int creamInBoard = itemHelper.GetIndices(ItemTypeId.Cream).Count;
                level.typeWinningConditions[ItemTypeId.Cream] = creamInBoard + objectives.GetTypeCount(ItemTypeId.Cream);
            }
        }
    }
}
