using System.IO;
using Alsanor.Services.Core.Data;

namespace Alsanor.Services.Core.Storage
{
	/// <summary>
	/// Keeps each entry in the file its name points to: the metadata header line, then the data.
	/// Writes go to a temporary file first and replace the old one, so a reader never sees half a
	/// file.
	/// </summary>
	public class SbsFileStorage : ISbsStorage
	{
		private readonly object _lock = new object();

		public SbsRichData Load(string name)
		{
			string text;
			lock (_lock)
			{
				if (!File.Exists(name))
				{
					return null;
				}
				text = File.ReadAllText(name);
			}

			// A file without a header line is taken whole as data of unknown format (-1).
			int lineEnd = text.IndexOf('\n');
			SbsMetaData metaData = lineEnd >= 0 ? SbsMetaData.Parse(text.Substring(0, lineEnd)) : null;
			if (metaData == null)
			{
				return new SbsRichData(text);
			}
			return new SbsRichData(text.Substring(lineEnd + 1), metaData);
		}

		public void Save(string name, string contents, int format_version)
		{
			Save(name, new SbsRichData(contents, format_version));
		}

		public void Save(string name, SbsRichData data)
		{
			string directory = Path.GetDirectoryName(name);
			lock (_lock)
			{
				if (!string.IsNullOrEmpty(directory))
				{
					Directory.CreateDirectory(directory);
				}
				string temporary = name + ".tmp";
				File.WriteAllText(temporary, data.Serialize());
				File.Move(temporary, name, true);
			}
		}

		public void Delete(string name)
		{
			lock (_lock)
			{
				if (File.Exists(name))
				{
					File.Delete(name);
				}
			}
		}

		public bool Exists(string name)
		{
			return File.Exists(name);
		}
	}
}
