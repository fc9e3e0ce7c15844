
/*
 * Component holding a single integer amount.
 */
namespace Alsanor.Hex4 {

    [Game]
    public class RegisterObjective : Hex4Component {
        public int amount;
    }
}
