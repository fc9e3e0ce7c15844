/*
 * Tick service whose frame-update event is declared but never raised here.
 */
using System;

namespace Alsanor.Hex4 {
    public class HeadlessTickService : ITickService {

        public event Action<float> onFrameUpdate;
    }
}
