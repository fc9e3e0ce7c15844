/*
 * Component holding a box id that starts at zero.
 */
namespace Alsanor.Hex4 {
    [Game]
    public class TreasureBox : Hex4Component {
        public TreasureBox() {
        }

        public int boxID {
            get;
            set;
        }
    }
}
