/*
 * Migration step tagged with a version number. Migrate returns nothing, so any change must be made
 * to the ISbsData passed in.
 */
using Alsanor.Services.Core.Data;

namespace Alsanor.Hex4
{
	public interface IMigration
	{
		int version { get; set; }
		void Migrate(ISbsData sbsData);
	}
}
