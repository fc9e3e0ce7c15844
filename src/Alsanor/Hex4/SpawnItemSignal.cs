/*
 * Signal carrying an int and an Entitas Entity to its listeners on dispatch.
 */
using Entitas;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
    public class SpawnItemSignal : Signal<int, Entity>
    {
    }
}
