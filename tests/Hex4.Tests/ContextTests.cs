using Alsanor.Hex4;
using strange.extensions.injector.impl;
using UnityEngine;
using Xunit;

namespace Hex4.Tests
{
    public class ContextTests
    {
        [Fact]
        public void AppContextRunsItsBindCommandsInBoundOrder()
        {
            GameSession.Setup();
            AppContext context = new AppContext(new GameObject("AppContext").AddComponent<AppContextView>());
            InjectionBinder binder = (InjectionBinder)context.injectionBinder;

            // BindAppCommands reacts to the signals BindCrossContextSignals shared before it ran.
            Assert.Same(binder.CrossContextBinder.GetInstance<SaveUserSignal>(), binder.GetInstance<SaveUserSignal>());
            Assert.IsType<Settings>(binder.GetInstance<ISettings>());
            Assert.Same(binder.GetInstance<IUser>(), binder.GetInstance<IUser>());
        }
    }
}
