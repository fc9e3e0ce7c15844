using UnityEngine;
using Alsanor.Strange.Mediators;
using Alsanor.Hex4.MonoViews;
using Alsanor.Hex4.Subviews;
using Alsanor.Hex4.Startup;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using Alsanor.Hex4.Service;
using Alsanor.Hex4.Logic;
using Alsanor.Common;
using Alsanor.Data;
using SharedInstantiate;
using Alsanor.Hex4.ScriptableObjects;
using Alsanor.Hex4.Model.Enums;
using Alsanor.Service.Assets;
using Alsanor.Lambda.Storage;
using Alsanor.Lambda.Subviews;
using strange.extensions.injector.api;
using Alsanor.Hex4.Lambda.Mediators;
using strange.extensions.context.api;

namespace Alsanor.Hex4 {
        /// <summary>
        /// Execute binds nothing; the many imports are not needed by this body.
        /// </summary>
        public class BindAppMediators : Command {

            public override void Execute() {
            }
        }
    }
