/*
 * Two-argument signal: an int plus a ReturnValue<bool> object, both passed to listeners.
 */
using strange.extensions.signal.impl;
using Entitas;

namespace Alsanor.Hex4
{
    public class BoostInstaBombSignal : Signal<int, ReturnValue<bool>>
    {
    }
}
