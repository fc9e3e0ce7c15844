/*
 * Argument-less signal; listeners receive nothing when it is dispatched.
 */
using Entitas;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class EnterCleanUpSignal : Signal
    {
    }
}
