/*
 * Exception whose message names the matcher through its ToString, such as AllOfEntityMatcher(1,
 * 3).
 */
using System;

namespace Entitas
{

    public class SingleEntityException : Exception
    {
        public SingleEntityException(IEntityMatcher matcher)
            : base("Multiple entites exist matching " + matcher)
        {

        }
    }
}
