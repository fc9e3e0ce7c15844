
/*
 * Component holding an EffectId, which starts at that enum's default value.
 */
namespace Alsanor.Hex4 {
    [Game]
    public class TriggeredEffect : Hex4Component {
        public TriggeredEffect() {
        }

        public EffectId id {
            get;
            set;
        }
    }
}
