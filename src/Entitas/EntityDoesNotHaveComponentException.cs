/*
 * Exception whose message appends the component index that the entity lacks.
 */
using System;

namespace Entitas
{
    public class EntityDoesNotHaveComponentException : Exception
    {
        public EntityDoesNotHaveComponentException(string message, int index)
            : base(message + "\nEntity does not have a component at index " + index)
        {
        }
    }
}
