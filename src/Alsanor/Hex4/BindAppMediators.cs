/*
 * Command for mediator bindings in the application context; its Execute binds nothing.
 */
using UnityEngine;
using Alsanor.Strange.Mediators;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.injector.api;
using strange.extensions.context.api;

namespace Alsanor.Hex4 {
        public class BindAppMediators : Command {

            public override void Execute() {
            }
        }
    }
