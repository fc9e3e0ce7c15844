/*
 * Component holding a single float scale.
 */
namespace Alsanor.Hex4 {

    [Game]
    public class Score_Scale : Hex4Component {

        public float scale {
            get;
            set;
        }
    }
}
