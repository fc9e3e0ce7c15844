/*
 * Component holding an amount, a reset amount, and a flag saying whether the amount needs
 * resetting.
 */
namespace Alsanor.Hex4 {

    [Game]
    public class ScoringValue : Hex4Component {

        public int amount {
            get;
            set;
        }

        public int resetAmount {
            get;
            set;
        }

        public bool needResetAmount;
    }
}
