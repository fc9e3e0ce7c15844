/*
 * Treats giving up as a lost match by dispatching HandleMatchEndSignal with
 * RoundStats.Result.Lost, so match-end handling receives a loss.
 */
using Pitaya.Services;
using Alsanor.Hex4;
using strange.extensions.command.impl;
using Hex4AI;
using UnityEngine;
namespace Alsanor.Hex4 {
    public class HandleGiveUp : Command {

        [Inject]
        public HandleMatchEndSignal handleMatchEnd { get; set; }

        public override void Execute() {
            handleMatchEnd.Dispatch(RoundStats.Result.Lost);
        }
    }
}
