/*
 * Execute is empty, so running this command changes no board or round state, despite its injected
 * settings.
 */
using strange.extensions.injector.api;
using Entitas;
using UnityEngine;
using Alsanor.Utils;

namespace Alsanor.Hex4 {
    class BoostActivateMatchoCompanion : BoostActivateCompanion {
        public BoostActivateMatchoCompanion ()
        {
        }

        [Inject]
        public ISettings settings { get; set; }

        public override void Execute () {
        }
    }
}
