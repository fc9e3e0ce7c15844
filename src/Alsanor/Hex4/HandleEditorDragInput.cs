/*
 * Handles a drag in the editor as a tap by forwarding only the pair's target index to the tap
 * signal.
 */
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class HandleEditorDragInput : Command
    {
        [Inject]
        public PairData pair { get; set; }

        [Inject]
        public HandleTapInputSignal handleTap { get; set; }

        public override void Execute()
        {
            handleTap.Dispatch(pair.targetIndex);
        }
    }
}
