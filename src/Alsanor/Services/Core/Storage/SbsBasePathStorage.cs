using System.IO;
using Alsanor.Services.Core.Data;

namespace Alsanor.Services.Core.Storage
{
	/// <summary>
	/// Roots every name under one folder and hands the work to the inner storage, e.g. "userData"
	/// becomes "&lt;basePath&gt;/userData".
	/// </summary>
	public class SbsBasePathStorage : ISbsStorage
	{
		private readonly string _basePath;
		private readonly ISbsStorage _storage;

		public SbsBasePathStorage(string basePath, ISbsStorage storage)
		{
			_basePath = basePath;
			_storage = storage;
		}

		public SbsRichData Load(string name)
		{
			return _storage.Load(FullPath(name));
		}

		public void Save(string name, string contents, int format_version)
		{
			_storage.Save(FullPath(name), contents, format_version);
		}

		public void Save(string name, SbsRichData data)
		{
			_storage.Save(FullPath(name), data);
		}

		public void Delete(string name)
		{
			_storage.Delete(FullPath(name));
		}

		public bool Exists(string name)
		{
			return _storage.Exists(FullPath(name));
		}

		private string FullPath(string name)
		{
			return Path.Combine(_basePath, name);
		}
	}
}
