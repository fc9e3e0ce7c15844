/*
 * Collection of login activity configs, with a lookup of one config by integer id.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface ILoginActivityConfigList : IUpdateable
	{
		IList<ILoginConfig> LoginActivityConfigs { get; }
		ILoginConfig GetLoginActivity(int id);
	}
}
