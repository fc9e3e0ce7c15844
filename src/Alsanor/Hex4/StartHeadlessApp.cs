/*
 * Command injected with the time ticker and the mediate-view and managed-view-event signals; its
 * Execute body performs no work.
 */
using strange.extensions.command.impl;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4 {
    public class StartHeadlessApp : Command {

        [Inject]
        public ITimeTicker timeTicker { get; set; }

        [Inject]
        public MediateViewSignal mediateView { get; set; }

        [Inject]
        public ManagedViewEventSignal managedViewEvent { get; set; }

        public override void Execute() {
        }
    }
}
