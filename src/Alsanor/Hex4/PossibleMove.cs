/*
 * Candidate move: the constructor supplies a fresh Move and an empty combo list, and
 * isAlwaysSwappable defaults to false.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public class PossibleMove
    {
        public PossibleMove()
        {
            resultingCombos = new List<Combo>();
            move = new Move();
        }

        public bool isAlwaysSwappable { get; set; }

        public Move move { get; set; }

        public IList<Combo> resultingCombos { get; set; }
    }
}
