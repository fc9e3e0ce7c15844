/*
 * Declares a JSON-backed key-value store that can be loaded from and written to disk, with a plain
 * object exposed as dataLock for use as a lock target.
 */
using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Utils;

namespace Alsanor.Hex4 {
	public interface IKeyValueStore {
		JSONNode data { get; }
		JSONNode LoadFromDisk();
		object dataLock { get; }
		void WriteToDisk(JSONNode data);
		void DeleteUserData();
	}
}
