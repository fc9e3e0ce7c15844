/*
 * Command whose constructor and Execute are both empty, so running it has no effect.
 */
using strange.extensions.command.impl;

namespace Alsanor.Hex4 {
    public class HandleDroppable : Command {
        public HandleDroppable() {
        }

        public override void Execute() {
        }
    }
}
