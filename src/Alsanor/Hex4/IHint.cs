/*
 * Holds the suggested move and the entities hinted for it.
 */
using System.Collections.Generic;
using Entitas;
using UnityEngine;

namespace Alsanor.Hex4
{
    public interface IHint
    {
        PossibleMove suggestedMove { get; set; }
        IList<Entity> hintedItems { get; set; }
    }
}
