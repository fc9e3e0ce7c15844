/*
 * Component holding an array of component ids.
 */
namespace Alsanor.Hex4 {
    [Game]
    internal class Reloadable : Hex4Component {
        public int[] componentIdsToReload;
    }
}
