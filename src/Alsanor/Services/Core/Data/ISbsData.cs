/*
 * Pairs a data string with the integer format version it uses.
 */
using Alsanor.Services.Core.Data;

namespace Alsanor.Services.Core.Data
{
	public interface ISbsData
	{
		string Data { 
			get; 
			set;
		}

		int FormatVersion {
			get;
			set;
		}
	}
}
