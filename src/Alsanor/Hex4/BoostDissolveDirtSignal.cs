/*
 * Signal with one Int32 argument delivered to its listeners.
 */
using strange.extensions.signal.impl;
using System;
using Entitas;
namespace Alsanor.Hex4
{
    public class BoostDissolveDirtSignal : Signal<Int32>
    {
    }
}
