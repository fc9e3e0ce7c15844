/*
 * Signal whose listeners receive a CharacterState and a bool.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class SetCompanionCharacterStateSignal : Signal<CharacterState, bool>
    {
    }
}
