/*
 * Signal passing a Boolean and an int to its listeners on dispatch.
 */
using strange.extensions.signal.impl;
using System;

namespace Alsanor.Hex4
{
    public class ShowBoostButtonDiscountSignal : Signal<Boolean, int>
    {
    }
}
