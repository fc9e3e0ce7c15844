/*
 * Signal whose only argument is a ReturnValue<int> object passed to listeners.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class CalculateObjectiveHitpointsSignal : Signal<ReturnValue<int>>
    {
    }
}
