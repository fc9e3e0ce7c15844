/*
 * Component holding a count that starts at zero.
 */
namespace Alsanor.Hex4 {
    [Game]
    public class TreasureBlood : Hex4Component {
        public TreasureBlood() {
        }

        public int count {
            get;
            set;
        }
    }
}
