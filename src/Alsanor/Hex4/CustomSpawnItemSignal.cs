/*
 * Signal carrying an int, an Entitas Entity and a string to its listeners.
 */
using Entitas;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class CustomSpawnItemSignal : Signal<int, Entity, string>
    {
    }
}
