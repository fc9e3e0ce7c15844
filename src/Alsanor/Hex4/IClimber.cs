/*
 * Holds a climb flag and the entities that have reached the top.
 */
using Entitas;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public interface IClimber
    {
        bool shouldClimb { get; set; }

        IList<Entity> climbersReachedTop { get; }
    }
}
