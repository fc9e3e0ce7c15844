using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Starts the round from the level: its move limit, no moves made yet, the combo length from
    /// the settings, and the preparing mode InitInput switches to running.
    /// </summary>
    public class InitRound : Command
    {
        [Inject]
        public IRound round { get; set; }

        [Inject]
        public ILevel level { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        public override void Execute()
        {
            round.maxMoves = level.maxMoves;
            round.moves = 0;
            round.comboMinLength = settings.comboMinLength;
            round.gameMode = GameMode.Preparing;
            round.Init();
        }
    }
}
