/*
 * Four-argument signal: ItemEventId, Entity, List<int> and ColorId, in that order.
 */
using Entitas;
using strange.extensions.signal.impl;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public class ShowLightningBoltEffectSignal : Signal<ItemEventId, Entity, List<int>, ColorId>
    {
    }
}
