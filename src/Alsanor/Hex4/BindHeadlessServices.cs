/*
 * Binds the config, tick, localization, Facebook and audio interfaces to the headless
 * implementations as cross-context singletons, so code that injects them runs without real
 * backends.
 */
using strange.extensions.command.impl;

namespace Alsanor.Hex4 {
    public class BindHeadlessServices : Command {

        public override void Execute() {
            Bind<IConfigService, HeadlessConfigService>();
            Bind<ITickService, HeadlessTickService>();
            Bind<ILocalizationService, HeadlessLocalizationService>();
            Bind<IFacebookService, HeadlessFacebookService>();
            injectionBinder.Bind<IAudioService>().To<HeadlessAudioService>().ToSingleton().CrossContext();
        }

        /// <summary>
        /// CrossContext also exposes each singleton to child contexts; the audio binding above is
        /// written inline but has the same shape.
        /// </summary>
        private void Bind<TInterface, TService>() {
            injectionBinder.Bind<TInterface>().To<TService>().ToSingleton().CrossContext();
        }
    }
}
