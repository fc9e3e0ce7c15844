
/*
 * Component holding a pipe type, an index and from and to directions, both of which start at -1.
 */
namespace Alsanor.Hex4 {
    [Game]
    public class PipeType : Hex4Component {
        public int pipeType;
        public int index;
        public int fromDirection = -1;
        public int toDirection = -1;

        public enum Id
        {
            pipeEnter = 1,
        }
    }
}
