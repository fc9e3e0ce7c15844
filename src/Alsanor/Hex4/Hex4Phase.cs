/*
 * On finishing, this phase either dispatches its onFinish signal or, when no signal is set, starts
 * a follow-up step chosen by the phase type. RenderSnappingIn leads to swap checking and AutoMerge
 * to refilling; other types do nothing.
 */
using Entitas;
using strange.extensions.signal.impl;
using Prineza;

namespace Alsanor.Hex4 {
    public class Hex4Phase : Phase {

        public Signal onFinish {
            get;
            set;
        }

        public override void Finish(){
            if (onFinish != null) {
                onFinish.Dispatch();
            } else {
                if (phseType == PhaseType.RenderSnappingIn) {
                    LevelModelInstance.Instance.checkSwapping.Execute();
                }
                if (phseType == PhaseType.AutoMerge) {
                    LevelModelInstance.Instance.handleRefilling.Execute();
                }
            }
        }
    }
}
