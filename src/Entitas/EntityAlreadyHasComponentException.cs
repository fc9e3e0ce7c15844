/*
 * Exception whose message appends the index at which the entity already has a component.
 */
using System;

namespace Entitas
{
    public class EntityAlreadyHasComponentException : Exception
    {
        public EntityAlreadyHasComponentException(string message, int index)
            : base(message + "\nEntity already has a component at index " + index)
        {
        }
    }
}
