/*
 * Argument-less signal; Dispatch() calls the listeners currently added.
 */
using Entitas;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class RevertSwappingSignal : Signal
    {
    }
}
