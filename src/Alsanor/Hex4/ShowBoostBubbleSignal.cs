/*
 * Signal carrying a Boolean, a BoostType and an ISkill to its listeners.
 */
using strange.extensions.signal.impl;
using System;

namespace Alsanor.Hex4
{
    public class ShowBoostBubbleSignal : Signal<Boolean, BoostType, ISkill>
    {
    }
}
