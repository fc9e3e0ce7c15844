/*
 * Signal that passes one Int32 to its listeners when dispatched.
 */
using strange.extensions.signal.impl;
using System;
using Entitas;

namespace Alsanor.Hex4
{
    public class BoostActivateAllBombSignal : Signal<Int32>
    {
    }
}
