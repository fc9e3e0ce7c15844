/*
 * Signal passing a string and a bool to its listeners.
 */
using Entitas;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class SetCompanionCharacterAnimationSignal : Signal<string, bool>
    {
    }
}
