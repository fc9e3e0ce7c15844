/*
 * Reads configVersion from the JSON node, giving 0 when the key is absent; it can only be set from
 * inside this class.
 */
using UnityEngine;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class General : IGeneral
    {
        public General()
        {
        }

        public int configVersion { get; private set; }

        public void Update(JSONNode data)
        {
            configVersion = data.GetInt("configVersion", 0);
        }
    }
}
