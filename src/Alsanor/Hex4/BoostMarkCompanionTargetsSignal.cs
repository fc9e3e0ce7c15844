/*
 * Signal whose listeners receive one BoostType value per dispatch.
 */
using Entitas;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class BoostMarkCompanionTargetsSignal : Signal<BoostType>
    {
    }
}
