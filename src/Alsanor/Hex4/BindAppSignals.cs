/*
 * Command that registers SaveLevelSettingsSignal with the injector.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.injector.api;

namespace Alsanor.Hex4 {
        public class BindAppSignals : Command {
            public override void Execute() {
                BindSignal<SaveLevelSettingsSignal>();
            }

            /// <summary>
            /// ToSingleton gives every injection site the same signal instance, so dispatchers and
            /// listeners share one object.
            /// </summary>
            private IInjectionBinding BindSignal<T>() {
                return injectionBinder.Bind<T>().ToSingleton();
            }
        }
    }
