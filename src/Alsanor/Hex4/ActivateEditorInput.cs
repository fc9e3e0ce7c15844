/*
 * Two editor commands: one switches the game phase when editor input is toggled, and one appends a
 * freshly built level to the level list.
 */
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class ActivateEditorInput : Command
    {
        [Inject]
        public bool active { get; set; }

        [Inject]
        public IGamePhases phases { get; set; }

        [Inject]
        public GameStartedSignal gameStarted { get; set; }

        public override void Execute()
        {
            // Acts only while the phases report init, and otherwise does nothing. True enters the
            // level editor and fires the game-started signal. False enters Off and fires no
            // signal.
            if (phases.IsInit())
            {
                var phase = active ? PhaseType.LevelEditor : PhaseType.Off;
                phases.Enter(phase);
                if (active)
                {
                    gameStarted.Dispatch();
                }
            }
        }
    }
}

namespace Alsanor.Hex4
{
    using Services;

    public class AddNewLevel : NewLevelBase
    {
        [Inject]
        public int levelNum { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public IGameConfig gameConfig { get; set; }

        [Inject]
        public IColors colors { get; set; }

        public override void Execute()
        {
            Level newLevel = new Level(settings, gameConfig, colors);
            // The id comes from NewLevelBase and differs from every id already in the list.
            newLevel.id = CreateNewLevelId();
            newLevel.levelNum = levelNum;
            levelList.AddAt(newLevel);
        }
    }
}
