/*
 * Ends a match by clearing the user's last-match time and saving the user. It then stores the
 * injected result, such as Lost from HandleGiveUp, in the round stats, and sends the end-of-round
 * tracking call and the game-ended signal.
 */
using Pitaya.Services;
using Alsanor.Hex4;
using strange.extensions.command.impl;
using Hex4AI;
using UnityEngine;

namespace Alsanor.Hex4 {
    public class HandleMatchEnd : Command {
        [Inject]
        public RoundStats.Result result { get; set; }
        [Inject]
        public IRoundStats roundStats { get; set; }
        [Inject]
        public TrackSignal track { get; set; }
        [Inject]
        public IUser user { get; set; }
        [Inject]
        public SaveUserSignal saveUser { get; set; }
        [Inject]
        public GameEndedSignal gameEnded { get; set; }
        [Inject]
        public ISettings settings { get; set; }
        [Inject]
        public ILevelList levelList { get; set; }
        [Inject]
        public IEnergy energy { get; set; }

        public override void Execute() {
            user.lastMatchAt = 0;
            saveUser.Dispatch(true);
            // The result is written before the tracking and game-ended dispatches, so any listener
            // reading roundStats.result sees this match's outcome.
            roundStats.result = result;
            track.Dispatch(TrackingCallId.EndOfRound);
            gameEnded.Dispatch();
        }

       
    }
}
