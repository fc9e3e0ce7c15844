/*
 * Provides static helpers over the board's items layer for the end-of-round sequence.
 * ActivateItems marks each activatable item that is not yet activated as activated and gives it a
 * random delay scaled by the fireworks animation duration. It also prevents hit-stopping and
 * destroy-stopping on every entity at that cell, and reports whether anything was activated.
 * GetBoardBombCount counts the same set of items without changing them.
 */
using UnityEngine;
using Entitas;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    static class LastHurrahHelper
    {
        public static bool ActivateItems(IBoard board, ISettings settings)
        {
            bool hasActivatedItems = false;
            var boardIndices = board.allIndices;
            for (int i = 0, indicesCount = boardIndices.Count; i < indicesCount; i++)
            {
                var boardIndex = boardIndices[i];
                var item = board.GetItemAt(LayerId.Items, boardIndex);
                // Items marked here carry Activated afterwards, so a repeat call skips them and
                // returns false once nothing new remains.
                if (item.HasComponent(CId.Activatable) && !item.HasComponent(CId.Activated))
                {
                    item.AddComponent<Activated>(CId.Activated);
                    var delay = item.EnsureComponent<Delay>(CId.ItemEventsBaseDelay);
                    // The random float scales the fireworks duration. For example, 0.5 with a
                    // duration of 2 gives a delay of 1.
                    delay.delay = SeededRandom.NextFloat() * settings.lastHurrahFireworksAnimationDuration;
                    var boardItems = board.GetItemsAt(boardIndex);
                    for (int j = 0; j < boardItems.Count; j++)
                    {
                        var boardItem = boardItems[j];
                        // Every entity at the cell gets these prevented, not only the activated
                        // item.
                        boardItem.PreventComponent(CId.HitStopping);
                        boardItem.PreventComponent(CId.DestroyStopping);
                    }
                    hasActivatedItems = true;
                }
            }
            return hasActivatedItems;
        }
        
        public static int GetBoardBombCount(IBoard board)
		{
			int count = 0;
			var boardIndices = board.allIndices;
			for (int i = 0, indicesCount = boardIndices.Count; i < indicesCount; i++)
			{
				var boardIndex = boardIndices[i];
				var item = board.GetItemAt(LayerId.Items, boardIndex);
				if (item.HasComponent(CId.Activatable) && !item.HasComponent(CId.Activated))
				{
					count += 1;
				}
			}
			
			return count;
		}
    }
}
