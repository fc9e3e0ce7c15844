/*
 * Persists data by name: load it, save it as a string with a format version or as rich data,
 * delete it, and check whether it exists.
 */
using UnityEngine;
using Alsanor.Services.Core.Data;

namespace Alsanor.Services.Core.Storage
{
	public interface ISbsStorage
	{
		SbsRichData Load(string name);

		void Save(string name, string contents, int format_version);

		void Save(string name, SbsRichData data);

		void Delete(string name);

		bool Exists(string name);
	}
}
