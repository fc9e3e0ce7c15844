/*
 * Resumes play from a pause unless the current phase name contains "Last", so last-hurrah phases
 * are left alone. If the current phase is ReceivingInput it is entered again; any other phase
 * returns to round.pausedPhase, and the post-resume signal follows.
 */
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class ResumeGame : Command
    {
        [Inject] public IRound round { get; set; }
        [Inject] public IGamePhases gamePhases { get; set; }
        [Inject] public PostResumeGameSignal postResumeGame { get; set; }

        public override void Execute()
        {
            string phaseName = gamePhases.currentType.ToString();
            if (!phaseName.Contains("Last")) // don't leave last Hurrah
            {
                if (gamePhases.currentType == PhaseType.ReceivingInput)
                {
                    gamePhases.Enter(PhaseType.ReceivingInput);
                }
                else
                {
                    gamePhases.Enter(round.pausedPhase);
                }
                postResumeGame.Dispatch();
            }
        }
    }
}
