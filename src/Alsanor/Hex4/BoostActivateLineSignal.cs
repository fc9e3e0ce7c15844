/*
 * Int32 signal; Dispatch(n) invokes the listeners with the value n.
 */
using strange.extensions.signal.impl;
using System;

namespace Alsanor.Hex4
{
    public class BoostActivateLineSignal : Signal<Int32>
    {
    }
}
