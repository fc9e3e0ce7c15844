/*
 * Used by Promise.Any to fail the combined promise when every input promise has failed.
 */
using System;

namespace Promises
{
    public class PromiseAnyException : Exception
    {
        public PromiseAnyException()
            : base("All promises did fail!")
        {
            // no-op
        }

    }
}
