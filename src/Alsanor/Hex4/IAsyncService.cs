/*
 * Base for services that expose a settable ServiceState; IConfigService extends it.
 */
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public interface IAsyncService {

		ServiceState state { get; set; }

	}



}
