/*
 * The single entry point through which many config and data objects here take new values from a
 * JSONNode.
 */
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public interface IUpdateable
    {
        void Update(JSONNode data);
    }
}
