/*
 * Game-scene context that sets up its initialisation as two signal-bound command chains. The async
 * chain binds models, cross-context bindings, commands, signals and mediators, then injects the
 * level model and the UGUI mediators. The sync chain initialises the round, companion, phases,
 * board, neighbor map, board items, random colors, connections and boost info, then runs InitGame.
 * Each chain lists its commands in the order they are bound.
 */
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.signal.api;
using strange.extensions.signal.impl;
using Alsanor.Hex4;
using calmefen;

namespace Alsanor.Hex4
{
    public class GameContext : Hex4Context
    {
        public GameContext(object view) : base(view)
        {
        }

        protected override void BindAsyncInitCommands()
        {
            BindAsyncInitContextSignal()
                .To<BindGameModels>()
                .To<BindCrossContextToGame>()
                .To<BindGameCommands>()
                .To<BindGameSignals>()
                .To<BindGameMediators>()
                .To<InjectLevelModel>()
                .To<InjectGameMediators_UGUI>();
        }

        protected override void BindSyncInitCommands()
        {
            BindSyncInitContextSignal()
                .To<InitRound>()
                .To<InitCompanion>()
                .To<InitGamePhases>()
                .To<InitBoard>()
                .To<InitNeighborMap>()
                .To<InitAllBoardItems>()
                .To<InitRandomColors>()
                .To<InitConnections>()
                .To<InitBoostInfo>()
                .To<InitGame>();
        }
    }
}
