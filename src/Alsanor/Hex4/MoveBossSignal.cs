/*
 * Argument-less signal; listeners are called with nothing when it is dispatched.
 */
using Entitas;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class MoveBossSignal : Signal
    {
    }
}
