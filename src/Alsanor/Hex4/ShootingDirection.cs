/*
 * Holds a direction that overrides the one the bullet and bomb shooters would otherwise derive
 * from the activating cell.
 */
namespace Alsanor.Hex4 {
    [Game]
    public class ShootingDirection : Hex4Component {

        public int direction {
            get;
            set;
        }
    }

}
