/*
 * Has the same Update and Export methods as the other data classes, but Update reads nothing and
 * Export returns a new empty dictionary.
 */
using Alsanor.Foundation.Json;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class WorldMapLock
	{
		public int max_lock_level;

		private string LOCKS = "LOCKS";

		public WorldMapLock()
		{

		}

		public void Update(JSONNode data)
		{
		}

		public IDictionary<string, string> Export()
		{
			Dictionary<string, string> result = new Dictionary<string, string>();
			return result;
		}
	}
}
