using System;

namespace Alsanor.Services.Core.Data
{
	/// <summary>
	/// Everything stored with a piece of SBS data except the data itself. Serialize gives one
	/// header line, such as "{"format_version":4}" followed by a line break, that Parse reads back.
	/// </summary>
	[System.Serializable]
	public class SbsMetaData
	{
		private const string FORMAT_VERSION_KEY = "\"format_version\":";

		public SbsMetaData(int formatVersion)
		{
			FormatVersion = formatVersion;
		}

		public int FormatVersion { get; set; }

		public string Serialize()
		{
			return "{" + FORMAT_VERSION_KEY + FormatVersion + "}\n";
		}

		/// <summary>
		/// Reads a header written by Serialize; null when the line is not one.
		/// </summary>
		public static SbsMetaData Parse(string header)
		{
			header = header.Trim();
			if (!header.StartsWith("{" + FORMAT_VERSION_KEY) || !header.EndsWith("}"))
			{
				return null;
			}
			string number = header.Substring(FORMAT_VERSION_KEY.Length + 1, header.Length - FORMAT_VERSION_KEY.Length - 2);
			int formatVersion;
			if (!int.TryParse(number, out formatVersion))
			{
				return null;
			}
			return new SbsMetaData(formatVersion);
		}
	}
}
