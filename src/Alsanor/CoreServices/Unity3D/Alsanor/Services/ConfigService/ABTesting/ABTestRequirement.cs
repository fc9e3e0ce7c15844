using Alsanor.Foundation.Json;

namespace Alsanor.CoreServices.Unity3D.Alsanor.Services.ConfigService.ABTesting
{
    /// <summary>
    /// One condition an A/B test sets for a client, such as "min_client_version": "2.0.5". The
    /// validator registered under Key judges the Value.
    /// </summary>
    public class ABTestRequirement
    {
        public ABTestRequirement(string key, JSONNode value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; private set; }

        public JSONNode Value { get; private set; }
    }
}
