/*
 * Command injected with the user, settings, save-user signal, energy and activity config; its
 * Execute body is empty, so running it changes no state.
 */
using Pitaya.Services;
using Alsanor.Hex4;
using strange.extensions.command.impl;
using UnityEngine;
using Hex4AI;

namespace Alsanor.Hex4 {
        public class CheckToAddEnergy : Command {
            [Inject]
            public IUser user { get; set; }

            [Inject]
            public ISettings settings { get; set; }

            [Inject]
            public SaveUserSignal saveUser { get; set; }

            [Inject]
            public IEnergy energy { get; set; }

            [Inject]
            public IActivityConfig activity { get; set; }

            public override void Execute() {
            }
        }

    }
