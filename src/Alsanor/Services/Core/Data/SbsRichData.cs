using System;

namespace Alsanor.Services.Core.Data
{
	/// <summary>
	/// Container pairing raw data with its SbsMetaData. The format version lives only in the
	/// metadata.
	/// </summary>
	[System.Serializable]
	public class SbsRichData : ISbsData
	{
		
		#region Constructors
		
		/// <summary>
		/// Constructs a SBS data container consisting of the data itself and meta data.
		/// Also have a look at SbsMetaData for more information.
		/// </summary>
		/// <param name="data">The raw data to cache.</param>
		/// <param name="metaData">The meta data for everything but the data itself.</param>
		public SbsRichData(string data, SbsMetaData metaData)
		{
			Data = data;
			MetaData = metaData;
		}

		/// <summary>
		/// Constructs a SBS data container consisting of the data itself and meta data.
		/// Also have a look at SbsMetaData for more information.
		/// </summary>
		/// <param name="data">The raw data to cache.</param>
		/// <param name="formatVersion">Format version of the cached raw data.</param>
		public SbsRichData(string data, int formatVersion = -1)
		{
			Data = data;
			// Builds new metadata from the version alone. -1 is used when the caller gives none.
			MetaData = new SbsMetaData(formatVersion);
		}

		#endregion

		#region ISbsData implementation
		
		/// <inheritdoc />
		public string Data { get; set; }
		
		/// <inheritdoc />
		public int FormatVersion
		{
			// Both accessors go through MetaData, so they throw if MetaData has been set to null.
			get { return MetaData.FormatVersion; }
			set { MetaData.FormatVersion = value; }
		}
		
		/// <inheritdoc />
		public SbsMetaData MetaData { get; set; }
		
		/// <inheritdoc />
		public string Serialize()
		{
			// The metadata text comes first and the raw data is appended unchanged, with no
			// separator added here.
			return MetaData.Serialize() + Data;
		}
		#endregion

		#region Object implementation

		/// <inheritdoc/>
		public override string ToString()
		{
			// Doubled braces are literal braces for string.Format. Data goes in unquoted, so the
			// output is JSON only when Data is JSON.
			return string.Format("{{\n    \"format_version\":{0},\n    \"data\":{1}\n}}", FormatVersion, Data);
		}

		#endregion
	}
}
