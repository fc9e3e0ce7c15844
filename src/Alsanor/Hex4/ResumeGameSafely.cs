/*
 * Resumes only when the current phase is Pausing, re-entering round.pausedPhase and then
 * dispatching the post-resume signal; in every other phase it does nothing.
 */
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public class ResumeGameSafely : Command
    {
        [Inject] public IRound round { get; set; }
        [Inject] public IGamePhases gamePhases { get; set; }
        [Inject] public PostResumeGameSignal postResumeGame { get; set; }

        public override void Execute()
        {
            if (gamePhases.currentType == PhaseType.Pausing) {
                gamePhases.Enter(round.pausedPhase);
                postResumeGame.Dispatch();
            }
        }
    }
}
