/*
 * Command injected with the user, the Pitaya service and the save-user and update-mail signals,
 * and holding two private flags that start false; its Execute body is empty, so running it has no
 * effect.
 */
using Pitaya.Services;
using Alsanor.Hex4;
using strange.extensions.command.impl;
using Hex4AI;
using UnityEngine;

namespace Alsanor.Hex4 {
        public class ExecuteGMCommand : Command {
            
            [Inject]
            public IUser user { get; set; }

            [Inject]
            public IPitayaService pitaya { get; set; }

            [Inject]
            public SaveUserSignal saveUser { get; set; }

            [Inject]
            public UpdateMailSignal updateMail { get; set; }

            private bool newGachaItem = false;
            private bool needRestart = false;

            public override void Execute() {
            }
        }
    }
