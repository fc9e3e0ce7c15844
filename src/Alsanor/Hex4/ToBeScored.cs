
/*
 * Marks an entity for scoring with an amount that defaults to 1.
 */
namespace Alsanor.Hex4 {
    [Game]
    public class ToBeScored : Hex4Component {
        public ToBeScored() {
            amount = 1;
        }

        public int amount {
            get;
            set;
        }
    }
}
