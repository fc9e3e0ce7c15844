/*
 * StrangeIoC command that maps each application signal to the command class run when that signal
 * is dispatched. For example, dispatching SaveUserSignal executes SaveUser, and dispatching
 * GoBackToEditorSignal executes GoBackToEditor.
 */
using UnityEngine;
using Alsanor.Strange.Mediators;
using strange.extensions.command.api;
using strange.extensions.command.impl;

namespace Alsanor.Hex4 {
        public class BindAppCommands : Command {
            public override void Execute() {
                // Pooled() lets StrangeIoC reuse command instances across dispatches, so a
                // command's fields can keep values from an earlier run; Weak() lets a later
                // binding for the same signal replace this one.
                commandBinder.Bind<SaveUserSignal>().To<SaveUser>().Pooled().Weak();
                commandBinder.Bind<RefreshUserSignal>().To<RefreshUser>().Pooled().Weak();
                commandBinder.Bind<RefreshFromConfigSignal>().To<RefreshFromConfig>().Pooled().Weak();
                commandBinder.Bind<InitManagedViewsSignal>().To<InitManagedViews>().Pooled().Weak();
                commandBinder.Bind<ManagedViewEventSignal>().To<HandleManagedViewEvent>().Pooled().Weak();
                commandBinder.Bind<MediateViewSignal>().To<MediateView>().Pooled().Weak();
                commandBinder.Bind<AddNewLevelSignal>().To<AddNewLevel>().Pooled().Weak();
                commandBinder.Bind<CloneLevelSignal>().To<CloneLevel>().Pooled().Weak();
                commandBinder.Bind<WriteLevelsToDiskSignal>().To<WriteLevelsToDisk>().Pooled().Weak();
                commandBinder.Bind<CheckLevelsForSanitySignal>().To<CheckLevelsForSanity>().Pooled().Weak();
                commandBinder.Bind<UpdateItemObjectiveSettingsSignal>().To<UpdateItemObjectiveSettings>().Pooled().Weak();
                commandBinder.Bind<GoBackToEditorSignal>().To<GoBackToEditor>().Pooled().Weak();
            }
        }
    }
