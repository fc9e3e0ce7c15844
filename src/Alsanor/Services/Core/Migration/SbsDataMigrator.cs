using Alsanor.Hex4;
using Alsanor.Services.Core.Data;

namespace Alsanor.Services.Core.Migration
{
	/// <summary>
	/// Brings loaded data up to the format version its reader expects: every migration above the
	/// data's version, up to the target, runs in the order given and stamps the data with its
	/// version. Data of version 3 read by a version 4 reader goes through the version 4 migration
	/// only.
	/// </summary>
	public static class SbsDataMigrator
	{
		public static void Migrate(ISbsData data, int targetVersion, IMigration[] migrations)
		{
			foreach (IMigration migration in migrations)
			{
				if (migration.version > data.FormatVersion && migration.version <= targetVersion)
				{
					migration.Migrate(data);
					data.FormatVersion = migration.version;
				}
			}
		}
	}
}
