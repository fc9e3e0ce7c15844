// Stand-in for StrangeIoC (strange.extensions.injector): the error raised when injection cannot be done.
using System;

namespace strange.extensions.injector
{
    public class InjectionException : Exception
    {
        public InjectionException(string message) : base(message)
        {
        }

        public InjectionException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
