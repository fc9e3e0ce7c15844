using Alsanor.Services.Core.Data;

namespace Alsanor.Services.Core.Storage
{
	/// <summary>
	/// Reads and writes the new storage; an entry found only in the old one is moved over the first
	/// time it is loaded.
	/// </summary>
	public class SbsMigratingStorage : ISbsStorage
	{
		private readonly ISbsStorage _oldStorage;
		private readonly ISbsStorage _newStorage;

		public SbsMigratingStorage(ISbsStorage oldStorage, ISbsStorage newStorage)
		{
			_oldStorage = oldStorage;
			_newStorage = newStorage;
		}

		public SbsRichData Load(string name)
		{
			if (!_newStorage.Exists(name) && _oldStorage.Exists(name))
			{
				SbsRichData oldData = _oldStorage.Load(name);
				if (oldData != null)
				{
					_newStorage.Save(name, oldData);
					_oldStorage.Delete(name);
				}
				return oldData;
			}
			return _newStorage.Load(name);
		}

		public void Save(string name, string contents, int format_version)
		{
			_newStorage.Save(name, contents, format_version);
		}

		public void Save(string name, SbsRichData data)
		{
			_newStorage.Save(name, data);
		}

		/// <summary>
		/// Removes the entry from both storages, so an old copy cannot come back on the next load.
		/// </summary>
		public void Delete(string name)
		{
			_newStorage.Delete(name);
			_oldStorage.Delete(name);
		}

		public bool Exists(string name)
		{
			return _newStorage.Exists(name) || _oldStorage.Exists(name);
		}
	}
}
