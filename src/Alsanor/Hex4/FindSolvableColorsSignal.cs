/*
 * Signal carrying a ColorId-to-int-list dictionary and a bool; listeners share the dispatcher's
 * dictionary object.
 */
using Entitas;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class FindSolvableColorsSignal : Signal<IDictionary<ColorId, IList<int>>, bool>
    {
    }
}
