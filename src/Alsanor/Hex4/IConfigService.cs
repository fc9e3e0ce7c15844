/*
 * Async configuration service: loads bundled config, fetches configs, reports completion and
 * progress, exposes update flags, and returns JSON by config id.
 */
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public interface IConfigService : IAsyncService
    {
        bool updatePending { get; set; }
        bool enforceUpdate { get; }

		void LoadBundleConfig();
        bool isCompleted();
        float getCurrentProgress();
		void FetchConfigs();

        JSONNode GetJSONNode(string configId);
    }
}
