/*
 * Component naming a spawn set by a string.
 */
namespace Alsanor.Hex4 {

    [Game]
    public class SpawnSet : Hex4Component {
        public string spawnSetName;
    }
}
