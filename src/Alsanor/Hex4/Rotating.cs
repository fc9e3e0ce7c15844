/*
 * Component holding a direction and a rotation flag; CannonShootingSystem fires along its
 * direction.
 */
namespace Alsanor.Hex4 {

    [Game]
    internal class Rotating : Hex4Component {
        public int direction;
        public bool isRotating;
    }
}
