
/*
 * Component holding screen x and y coordinates as floats.
 */
namespace Alsanor.Hex4 {
    [Game]
    public class ScreenPosition : Hex4Component {
        public float x {
            get;
            set;
        }

        public float y {
            get;
            set;
        }
    }
}
