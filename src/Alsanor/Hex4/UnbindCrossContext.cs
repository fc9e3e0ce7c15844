/*
 * Detaches every cached cross-context signal from the command binder by removing its ReactTo
 * listener and its binding. It then empties the cache so the same signals are not unbound twice.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;
using strange.extensions.injector.api;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class UnbindCrossContext : Command
    {
        [Inject]
        public ICrossContextSignalCache crossContextSignalCache { get; set; }

        public override void Execute() {
            IList<BaseSignal> signals = crossContextSignalCache.signals;
            foreach( BaseSignal signal in signals ) {
                signal.RemoveListener( commandBinder.ReactTo );
                commandBinder.Unbind( signal );
            }
            signals.Clear();
        }
    }
}
