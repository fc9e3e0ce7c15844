/*
 * Int-carrying signal; Dispatch(value) forwards that int to its listeners.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class ActivateCompanionSignal : Signal<int>
    {
    }
}
