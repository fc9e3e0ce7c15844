/*
 * Signal passing a ReturnValue<ColorId>, a string, a List<int> and an int.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class SpawnItemOnColorsSignal : Signal<ReturnValue<ColorId>, string, List<int>, int>
    {
    }
}
