/*
 * Signal with a CharacterPosition, a float and an Action delegate as arguments.
 */
using strange.extensions.signal.impl;
using System;

namespace Alsanor.Hex4
{
    public class ShowCompanionCharacterSignal : Signal<CharacterPosition, float, Action>
    {
    }
}
