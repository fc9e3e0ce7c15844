/*
 * Signal whose listeners receive one LossReasonId value per dispatch.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class HandleLossSignal : Signal<LossReasonId>
    {
    }
}
