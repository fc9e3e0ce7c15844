/*
 * Exposes a list of Strange BaseSignal instances cached across contexts.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public interface ICrossContextSignalCache
    {
        IList<BaseSignal> signals { get; }
    }
}
