/*
 * Places an activated round bomb and reports through the injected processResult whether the base
 * class allowed the placement.
 */
using strange.extensions.injector.api;
using Entitas;

namespace Alsanor.Hex4 {
    public class BoostActivateInstaBombCompanion : BoostPlaceSpecialCompanion {
        public BoostActivateInstaBombCompanion ()
        {
        }
        [Inject]
        public ReturnValue<bool> processResult { get; set; }

        protected override bool CanPlaceSpecial(int index) {
            // The base decision is stored in processResult before it is returned, so a caller can
            // read it after the command runs.
            processResult.value = base.CanPlaceSpecial(index);
            return processResult.value;
        }

        protected override void InitSpecial (Entity item, int index)
        {
          itemFactory.InitRoundBomb(item, index);
          item.AddComponent<Activated>(CId.Activated);
        }
    }
}
