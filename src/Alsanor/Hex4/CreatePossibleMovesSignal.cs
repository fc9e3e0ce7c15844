/*
 * Payload-free signal; Dispatch() invokes its listeners without passing data.
 */
using Entitas;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class CreatePossibleMovesSignal : Signal
    {
    }
}
