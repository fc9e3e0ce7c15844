/*
 * Holds one list of signals, created in the constructor; the property cannot be reassigned from
 * outside.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
	public class CrossContextSignalCache : ICrossContextSignalCache
	{
		public CrossContextSignalCache()
		{
			signals = new List<BaseSignal>();
		}

		public IList<BaseSignal> signals { get; private set; }
	}
}
