/*
 * Signal whose listeners each receive one Int32 per dispatch.
 */
using System;
using Entitas;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class BoostActivateRowBursterSignal : Signal<Int32>
    {
    }
}
