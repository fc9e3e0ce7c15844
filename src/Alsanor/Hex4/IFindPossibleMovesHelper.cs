/*
 * Fills the given list with possible moves among indices, with a flag to stop early.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
    public interface IFindPossibleMovesHelper
    {
        void Execute(IList<PossibleMove> possibleMoves, IList<int> indices, bool quitEarly, bool checkAlwaysSwappable = true);
    }
}
