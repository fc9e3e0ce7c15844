/*
 * Signal carrying a nested dictionary, string to string-keyed lists of strings, to listeners.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class SerializeBoardSignal : Signal<IDictionary<string, IDictionary<string, IList<string>>>>
    {

    }
}
