/*
 * Signal passing a ReturnValue<bool> and a List<PossibleMove> to listeners together.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class CheckCreatePossibleMovesSignal : Signal<ReturnValue<bool>, List<PossibleMove>>
    {
    }
}
