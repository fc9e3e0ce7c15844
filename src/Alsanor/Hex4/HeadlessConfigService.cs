/*
 * Config service that loads nothing and reports itself finished at once.
 */
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4 {
    public class HeadlessConfigService : IConfigService, IAsyncService {

        public bool enforceUpdate { get; private set; }

        public bool updatePending { get; set; }

        public bool enforcingUpdate { get; private set; }

        public ServiceState state { get; set; }

        [PostConstruct]
        public void Init() {
        }

        public void LoadBundleConfig() {
        }

        public void FetchConfigs() {
        }

        /// <summary>
        /// A true isCompleted and a progress of 1 tell anything polling this IAsyncService that
        /// loading is already done.
        /// </summary>
        public bool isCompleted() {
            return true;
        }

        public float getCurrentProgress() {
            return 1f;
        }

        /// <summary>
        /// Returns null for every config id, so callers must handle a missing node.
        /// </summary>
        public JSONNode GetJSONNode(string configId) {
            return null;
        }

        public void LoadConfig(string name, string key = null) {
        }
    }
}
