/*
 * Signal passing a List<int>; listeners get the same list object the dispatcher passed.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class CheckClimberColorsSignal : Signal<List<int>>
    {
    }
}
