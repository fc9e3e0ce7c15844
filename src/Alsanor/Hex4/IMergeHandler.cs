/*
 * Combines the local ISbsData with the server's copy into the single ISbsData that HandleMerge
 * returns.
 */
using Alsanor.Services.Core.Data;

namespace Alsanor.Hex4
{
	public interface IMergeHandler
	{
		ISbsData HandleMerge(ISbsData myData, ISbsData serverData);
	}
}
