/*
 * StrangeIoC command that receives the UI flow and the user-refresh, pause and resume signals by
 * injection; its Execute body performs no work.
 */
using strange.extensions.command.impl;

namespace Alsanor.Hex4 {
    public class AwakeFromBackground : Command {

        [Inject]
        public IUIFlow uiFlow { get; set; }

        [Inject]
        public RefreshUserSignal refreshUserSignal { get; set; }

        [Inject]
        public PauseGameSignal pauseGame { get; set; }

        [Inject]
        public ResumeGameSignal resumeGame { get; set; }

        public override void Execute() {
        }
    }
}
