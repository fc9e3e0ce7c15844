/*
 * Clears charge requests. Every entity holding both Charging and Charge has both components
 * removed, which drops it from this system's collection after one pass.
 */
using Entitas;
using Alsanor.Utils;
using strange.extensions.signal.impl;
using Prineza;

namespace Alsanor.Hex4 {
    public class ChargingCompanionSystem : Hex4System {


        [Inject]
        public IObjectives objectives {
            get;
            set;
        }

        [Inject]
        public ICompanion companion{get;set;}

        [Inject]
        public IAudioService audioService {
            get;
            set;
        }

        [Inject]
        public SetCompanionCharacterAnimationSignal setCompanionCharacterAnimation {
            get;
            set;
        }
        

        protected override int[] GetTypeIds() {
            return new int[]{CId.Charging, CId.Charge};
        }

        protected override void Process(Entity item) {
			
            CompanionState state = companion.state;
            // Removing either component alone would already take the entity out of the filter;
            // both are removed so neither is left behind on the entity.
            item.RemoveComponent(CId.Charge);
            item.RemoveComponent(CId.Charging);
        }

    }
}
